using UnityEngine;
using Vellatix.Duels;

namespace Vellatix.Duels
{
public class Test_BattleTester : MonoBehaviour
{
    [SerializeField]
    GUICustomCanvasInfo _versusCanvas;
}
}
