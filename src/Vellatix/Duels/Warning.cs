/*
 * Data for a warning dialog: its text and its confirm and cancel callbacks.
 */
using System;
using UnityEngine;

namespace Vellatix.Duels
{
    public class Warning : MonoBehaviour
    {
        public string text;

        public Action onOk;
        public Action onCancel;
    }
}
