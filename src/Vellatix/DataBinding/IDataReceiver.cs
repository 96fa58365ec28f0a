/*
 * Contract for a receiver exposing a priority, an enabled flag and a refresh method.
 */
namespace Vellatix
{
    public interface IDataReceiver
    {
        int priority {get;}
        bool receiverEnabled {get;}
        void UpdateReceiver();
    }
}
