/*
 * Draws editor gizmos for a vehicle's measured size: spheres at its front and back positions and a
 * box around it in the vehicle's local space. The measurement is built when the vehicle is
 * enabled, using the layer field, and nothing is drawn before then.
 */
using UnityEngine;
using VehiclePhysics;
using VehicleDynamics;

public class VehicleSizeTest : VehicleBehaviour
{
    public string layer = "Default";
    public Color color = Color.blue;

    private VehicleSize vehicleSize;

    public override void OnEnableVehicle()
    {
        vehicleSize = new VehicleSize(vehicle, layer);
    }

    public void OnDrawGizmos()
    {
        if (vehicleSize == null)
        {
            return;
        }

        Gizmos.color = color;
        Gizmos.DrawSphere(vehicleSize.GetFrontPosition(), 0.2f);
        Gizmos.DrawSphere(vehicleSize.GetBackPosition(), 0.2f);
        // The box is drawn in vehicle space so it turns with the vehicle, and the matrix is reset
        // afterwards so later gizmos use world space.
        Gizmos.matrix = vehicle.transform.localToWorldMatrix;
        Gizmos.DrawCube(vehicleSize.LocalCenter, vehicleSize.Size);
        Gizmos.matrix = Matrix4x4.identity;
    }
}
