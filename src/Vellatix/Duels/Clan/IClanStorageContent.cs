/*
 * Contract exposing a read-only integer index for clan storage content.
 */
namespace Vellatix.Duels
{
    public interface IClanStorageContent
    {
        int index { get; }
    }
}
