using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using VehicleDynamics.ComponentBasedModel;

public class Vehicle
{
    public VehicleComponentContainer Dynamics;
    public GameObject Model3D;
}

public interface IVehicleService : IEnumerable<Vehicle>
{
    Vehicle MainVehicle { get; }
    void SubscribeVehicleReady(Action onVehicleReady);
}

/// <summary>
/// Keeps the vehicles of the scene and tells its subscribers when the main vehicle is ready.
/// </summary>
public class VehicleService : IVehicleService
{
    private readonly List<Vehicle> vehicles = new List<Vehicle>();
    private Action vehicleReady;

    public Vehicle MainVehicle { get; private set; }

    public void SetMainVehicle(Vehicle vehicle)
    {
        vehicles.Add(vehicle);
        MainVehicle = vehicle;
        vehicleReady?.Invoke();
        vehicleReady = null;
    }

    /// <summary>
    /// Calls back once the main vehicle is ready, at once if it already is.
    /// </summary>
    public void SubscribeVehicleReady(Action onVehicleReady)
    {
        if (MainVehicle != null)
        {
            onVehicleReady();
        }
        else
        {
            vehicleReady += onVehicleReady;
        }
    }

    public IEnumerator<Vehicle> GetEnumerator() => vehicles.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
