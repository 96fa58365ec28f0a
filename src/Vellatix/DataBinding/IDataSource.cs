/*
 * Contract for a source exposing its DataEventReceivers collection and an enabled flag.
 */
namespace Vellatix
{
    public interface IDataSource
    {
        DataEventReceivers receivers {get;}
        bool sourceEnabled {get;}
    }
}
