/*
 * Table translator whose output is a Color chosen by the first active boolean state.
 */
using UnityEngine;

namespace Vellatix.Binding
{
    [AddComponentMenu("Data binding translators/Color table")]
    public class DataTranslatorColorTable : DataTranslatorTable<Color, TableColorState>
    {
    }
}
