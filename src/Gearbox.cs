/*
 * Lists the automatic gear positions and stores the one selected, handing it out through IGearbox
 * so other components can read it from the container.
 */
using VehicleDynamics.ComponentBasedModel;

namespace VehicleDynamics
{
    public enum GearboxAutomaticGear
    {
        P,
        R,
        N,
        D
    }

    public interface IGearbox
    {
        GearboxAutomaticGear GetAutomaticMode();
    }

    /// <summary>
    /// Holds the gear the driver selected.
    /// </summary>
    public class Gearbox : BaseVehicleComponent, IGearbox
    {
        public GearboxAutomaticGear automaticGear;

        public GearboxAutomaticGear GetAutomaticMode() => automaticGear;
    }
}
