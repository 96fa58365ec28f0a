/*
 * Holds a serialized CharacterPartGUIView template and left and right pivot transforms, with
 * SetParts and Clear entry points for a list of character parts.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Vellatix.Duels
{
public class CharacterPartsGUIView : GUIView
{
    [SerializeField]
    private CharacterPartGUIView source;

    [SerializeField]
    private Transform leftPivot;

    [SerializeField]
    private Transform rightPivot;

    public void SetParts(List<CharacterPart> parts)
    {
    }

    private void Clear()
    {
    }
}
}
