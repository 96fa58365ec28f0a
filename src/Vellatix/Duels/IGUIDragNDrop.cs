/*
 * Memberless marker interface; it declares no properties or methods.
 */
namespace Vellatix.Duels {
public interface IGUIDragNDrop {}
}
