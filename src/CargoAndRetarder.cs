/*
 * Scales the main vehicle's retarder torque and every vehicle's tire friction with the cargo fill
 * level. Injection subscribes to vehicle readiness. On ready, instructor mode and a zero payload
 * both exit early without subscribing. Otherwise it picks the cargo source, caches the retarder's
 * base torques, subscribes to load changes and applies the scaling once. Each later load change
 * recomputes from the cached base values, so repeated changes do not compound.
 */
using UnityEngine;
using VehicleDynamics;
using VehiclePhysics;
using Zenject;

public class CargoAndRetarder : MonoBehaviour
{
    ICargo cargo;
    IRetarder retarder;

    /// <summary>
    /// Friction multiplier at full load. An empty load gives 1, with a linear blend in between.
    /// </summary>
    public float friction = 0.65f;
    /// <summary>
    /// Base torques captured once on ready. Every update multiplies these, never the retarder's
    /// current values.
    /// </summary>
    float maxTorque;
    float peakTorque;

    IVehicleService vs;
    TellaDor.SimulatorModes.ISimulatorModes simMode;

    bool initialized = false;

    [Inject]
    private void Inject(IVehicleService vehicleService, TellaDor.SimulatorModes.ISimulatorModes simulatorModes)
    {
        vs = vehicleService;
        simMode = simulatorModes;
        vehicleService.SubscribeVehicleReady(OnVehicleReady);
    }

    private void OnVehicleReady()
    {
        if (simMode.IsInstructorMode()) { return; }

        cargo = gameObject.GetComponent<CargoManager>();

        // Returning here leaves initialized false, so OnDestroy skips unsubscribing.
        if (cargo.Payload == 0)
            return;

        // A cargo in a vehicle's dynamics takes the place of this object's cargo manager.
        foreach (var vehicle in vs)
        {
            var interiorCargo = vehicle.Dynamics.GetInteriorComponent<ICargo>();
            if (interiorCargo != null)
            {
                cargo = interiorCargo;
                break;
            }
        }
        // Reads MainVehicle directly, so a main vehicle must exist when this runs.
        retarder = vs.MainVehicle.Dynamics.GetInteriorComponent<IRetarder>();
        if(retarder != null && retarder.HasSettings)
        {
            maxTorque = retarder.MaxTorque;
            peakTorque = retarder.PeakTorque;
        }

        cargo.OnLoadChanged += OnLoadChanged;
        UpdateRetarder();
        initialized = true;
        
    }

    void OnLoadChanged()
    {
        UpdateRetarder();
    }

    void UpdateRetarder()
    {
        if (cargo != null && retarder != null && retarder.HasSettings)
        {
            float fillLevelMultiplicator = cargo.FillLevel();
            // Fill 0 gives 0.8, fill 0.5 gives 0.9 and fill 1 gives 1.0 times the base torque.
            float retarderIncrease = 0.8f + fillLevelMultiplicator * 20 / 100;

            retarder.MaxTorque = maxTorque * retarderIncrease;
            retarder.PeakTorque = peakTorque * retarderIncrease;
        }

        // Runs even when there is no retarder or it has no settings, so friction still follows the
        // load.
        foreach(var vehicle in vs)
        {
            float fricVar = Mathf.Lerp(1, friction, cargo.FillLevel());
            VPTireFrictionMultiplier.SetFrictionMultiplierInAllWheels(vehicle.Dynamics.VehicleBase, fricVar);
        }
    }

    private void OnDestroy()
    {
        // Only unsubscribes when OnVehicleReady got as far as subscribing.
        if (initialized)
            cargo.OnLoadChanged -= OnLoadChanged;
    }
}
