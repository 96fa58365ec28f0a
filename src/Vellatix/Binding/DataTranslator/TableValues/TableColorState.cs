/*
 * Non-generic Color form of TableValueState, used as the color table's state type.
 */
using System;
using UnityEngine;

namespace Vellatix.Binding
{
    [Serializable]
    public class TableColorState : TableValueState<Color>
    {
    }
}
