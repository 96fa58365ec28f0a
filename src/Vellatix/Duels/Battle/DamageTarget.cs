/*
 * Which side of a battle damage applies to: player or nemesis.
 */
namespace Vellatix.Duels {
    public enum DamageTarget {
        Player,
        Nemesis
    }
}
