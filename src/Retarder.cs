using VehicleDynamics.ComponentBasedModel;

namespace VehicleDynamics
{
    public interface IRetarder
    {
        bool HasSettings { get; }
        float MaxTorque { get; set; }
        float PeakTorque { get; set; }
    }

    /// <summary>
    /// Holds the retarder's torque settings. A retarder with no torque set has no settings.
    /// </summary>
    public class Retarder : BaseVehicleComponent, IRetarder
    {
        public bool HasSettings => MaxTorque > 0 || PeakTorque > 0;
        public float MaxTorque { get; set; }
        public float PeakTorque { get; set; }
    }
}
