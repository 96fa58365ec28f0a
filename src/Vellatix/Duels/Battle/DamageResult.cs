/*
 * Bit flags for a damage outcome, so Success and Critical can combine.
 */
namespace Vellatix.Duels {
    [System.Flags]
    public enum DamageResult {
        None = 0,
        Success = 1,
        Block = 1 << 1,
        Dodge = 1 << 2,
        Critical = 1 << 3
    }
}
