/*
 * Holds a serialized versus canvas reference set in the inspector, with no behaviour.
 */
using UnityEngine;
using Vellatix.Duels;

namespace Vellatix.Duels
{
public class BattleTester : MonoBehaviour
{
    [SerializeField]
    GUICustomCanvasInfo _versusCanvas;
}
}
