using Vellatix;
using UnityEngine;

/// <summary>
/// Both Unity callbacks are empty, so attaching this component adds no behaviour.
/// </summary>
public class GUIOverlay : MonoBehaviour
{
    // Use this for initialization
    void Start ()
    {
		
    }

    // Update is called once per frame
    void Update ()
    {
		
    }
}
