/*
 * Extension methods that route receiver registration and notification through a source's receiver
 * list. DataEventReceivers orders receivers by their priority and skips any that are not enabled.
 */
using Vellatix.Binding;

namespace Vellatix
{
    public static class DataBindingUtils
    {
        public static void AddReceiver(this IDataSource source, IDataReceiver receiver)
        {
            source.receivers.AddReceiver(receiver);
        }

        public static void RemoveReceiver(this IDataSource source, IDataReceiver receiver)
        {
            source.receivers.RemoveReceiver(receiver);
        }

        public static void UpdateReceivers(this IDataSource source)
        {
            source.receivers.Invoke();
        }
    }

    public class DataEventReceivers : EventReceivers<IDataReceiver>
    {
        protected override int GetPriority(IDataReceiver receiver)
        {
            return receiver.priority;
        }

        protected override void InvokeReceiver(IDataReceiver receiver)
        {
            // Disabled receivers stay registered and are skipped on each pass;
            // DataReceiver.OnEnable catches up later.
            if (!receiver.receiverEnabled)
            {
                return;
            }

            receiver.UpdateReceiver();
        }
    }
}
