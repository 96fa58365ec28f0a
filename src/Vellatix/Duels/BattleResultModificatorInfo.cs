/*
 * Database item describing a battle result modifier. hasPrefixSymbol tells the item view whether
 * to show a leading plus sign.
 */
#pragma warning disable 1591 // Missing XML comment for publicly visible type or member

using UnityEngine;

namespace Vellatix.Duels
{
[DBItemMetaClass()]
public class BattleResultModificatorInfo : DBItem
{
    public string temp_title;
    public bool hasPrefixSymbol;
}
}
#pragma warning restore 1591
