/*
 * Shows a part type entry in a list by name, inverting its colors on selection: black text on
 * white when selected, white text on half-transparent black otherwise.
 */
using UnityEngine;

namespace Vellatix.Duels
{
public class CharacterPartTypeGUIView : GUIItemView
{
    public CharacterPartTypeInfo partType
    {
        get
        {
            return GetItem<CharacterPartTypeInfo>();
        }
    }

    public string typeName
    {
        get
        {
            return partType.name;
        }
    }

    public Color textColor
    {
        get
        {
            return GetComponent<GUIListItem>().selected ? Color.black : Color.white;
        }
    }

    public Color backColor
    {
        get
        {
            return GetComponent<GUIListItem>().selected ?
                Color.white :
                new Color(0.0f, 0.0f, 0.0f, 0.5f);
        }
    }
}
}
