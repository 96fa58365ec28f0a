/*
 * Declares one parameterless OnUpdate event that implementers raise to notify subscribers.
 */
using System;

namespace Vellatix
{
    public interface IObservable
    {
        event Action OnUpdate;
    }
}
