/*
 * Read-only view of a cargo: payload, fill level, load-change event.
 */
using System;

namespace VehicleDynamics
{
    public interface ICargo
    {
        float Payload { get; }
        event Action OnLoadChanged;
        float FillLevel();
    }
}
