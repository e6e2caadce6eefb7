/*
 * Each frame, reads three joystick axes and hands them to the crane: left vertical moves the
 * elbow, right vertical the beams, and right horizontal the rotation.
 */
using UnityEngine;
using VehicleDynamics.ComponentBasedModel;

/// <summary>
/// Passes the joystick axes to the crane every frame.
/// </summary>
public class CraneJoystickInput : BaseVehicleComponent
{
    private ICraneController craneController;

    public override void InjectDependencies(IContainer container)
    {
        // The container runs InjectDependencies before any OnUpdate, so this is set before the
        // first frame.
        craneController = container.GetVehicleComponent<ICraneController>();
    }

    public override void OnUpdate()
    {
        craneController.UpdateCraneElbowRotation(Input.GetAxis("LeftJoyVertical"));
        craneController.UpdateBeams(Input.GetAxis("RightJoyVertical"));
        craneController.UpdateCraneRotation(Input.GetAxis("RightJoyHorizontal"));
    }
}
