using System;
using UnityEngine;
using VehicleDynamics;

/// <summary>
/// Holds the load a vehicle carries and reports every change of it.
/// </summary>
public class CargoManager : MonoBehaviour, ICargo
{
    private float load;

    public event Action OnLoadChanged;

    public float Payload { get; set; }

    public float Load
    {
        get => load;
        set
        {
            load = value;
            OnLoadChanged?.Invoke();
        }
    }

    public float FillLevel() => load / Payload;
}
