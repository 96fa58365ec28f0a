/*
 * Damage elements; ActionReplacements writes them into decoded data as integers.
 */
namespace Vellatix.Duels {
    public enum DamageType {
        Physical,
        Fire,
        Lighting,
        Poison,
        Cold,
        Holy
    }
}
