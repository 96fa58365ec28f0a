/*
 * Rebuilds a list of stat rows under this object's transform: SetStats destroys every existing
 * child, then clones the template once per stat, parents it, resets its position, rotation and
 * scale, and binds the stat to it.
 */
using System.Collections.Generic;
using UnityEngine;
using Vellatix.Json;

namespace Vellatix.Duels
{
public class CharacterStatsGUIView : GUIView
{
    [SerializeField]
    private CharacterStatGUIView source;

    private Transform _root;

    void Awake()
    {
        _root = transform;
    }

    public void SetStats(List<CharacterStat> stats)
    {
        Clear();

        foreach (var stat in stats)
        {
            var item = source.Clone();
            item.transform.SetParent(_root);
            item.transform.ResetPRS();
            item.SetItem(stat);
        }
    }

    private void Clear()
    {
        _root.DestroyChildren();
    }
}
}
