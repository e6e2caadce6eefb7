/*
 * Drives a crane's elbow pitch, telescoping beams and body yaw, and tracks cable length.
 * InitWithDependencies finds the CraneDescriptor under the main vehicle's model, resets the hook
 * distance and the active beam, sizes one extension fraction per beam and sets the elbow's
 * starting angle. Each Update turns the sum of the beam fractions into an exposed boom length and
 * adds the hook distance to get the total cable. The public Update methods take stick values from
 * their caller; elbow motion is per second, while beam and body steps are per call. Hook angular
 * drag rises by the cargo's mass while it hangs and returns to the defaults on release.
 */
using UnityEngine;
using Zenject;
using System.Linq;
using VehicleDynamics.ComponentBasedModel;

public class CraneController : BaseVehicleComponent, ICraneController
{
    [Inject] private IVehicleService vehicleService;

    public float commonSpeedBias = 0.01f;
    public float hookSpeed = 5f;
    public float hookSpeedRotation = 0.25f;
    [Header("Hook")]
    [SerializeField] private float defaultAngularDragHook;
    [SerializeField] private float defaultAngularDragHookRotation;
    public Rigidbody hook;
    public Rigidbody hook_point_Rotation;
    public ConfigurableJoint hook_joint;

    [SerializeField] private float minCableDistance;
    [SerializeField] private float hookDistance;
    [SerializeField] private float totalDistance;
    [SerializeField] private float maxCableDistance = 120f;

    [Header("Vehicle")]
    public CraneDescriptor craneDescriptor;
    [SerializeField] private float forwardAcceleration = 5f;
    [SerializeField] private float rotationAcceleration = 5f;
    [SerializeField] private float craneElbowRotationAcceleration = 5f;
    [SerializeField] private float craneRotationAcceleration = 0.2f;
    [SerializeField] private float beamAcceleration = 0.2f;
    [SerializeField] private float minLength; //Distancia mínima que se acorta
    [SerializeField] private float maxLength; //Distancia máxima que se extiende
    [SerializeField] private float distanceExposed;
    /// <summary>
    /// One entry per beam, from 0 at minBeamPosition to 1 at maxBeamPosition. Beams move one at a
    /// time, so earlier entries are normally 1 and later ones 0.
    /// </summary>
    [SerializeField] private float[] relativeDistanceBeam;
    [SerializeField] private float minRPM = 1500f;
    /// <summary>
    /// Last nonzero rotation input, used as the starting speed when the stick is released.
    /// </summary>
    private float LastValue;
    /// <summary>
    /// Seconds elapsed in the current coast-down, from 0 to 1.
    /// </summary>
    private float time;
    [SerializeField] private float maxRPM = 2100f;
    [SerializeField] private float maxElbowPosition = 340f;
    [SerializeField] private float minElbowPosition = 270f;
    [SerializeField] private float maxBeamPosition = 9.5f;
    /// <summary>
    /// Index of the beam currently moving. It advances when a beam reaches a limit and stays within
    /// 0 and the last index.
    /// </summary>
    private int beamId;
    /// <summary>
    /// When set, a released stick stops body rotation at once instead of coasting.
    /// </summary>
    [SerializeField]private bool brake;
    private float currentRPMS;
    [SerializeField] bool rabbitMode;
    [SerializeField] private float minBeamPosition;

    public override void InitWithDependencies()
    {
        craneDescriptor = vehicleService.MainVehicle.Model3D.GetComponentInChildren<CraneDescriptor>();
        hookDistance = 0;
        beamId = 0;
        relativeDistanceBeam = new float[craneDescriptor.Beams.Length];
        var v = craneDescriptor.Elbow.localEulerAngles;
        v.x = 0.1f;
        craneDescriptor.Elbow.localEulerAngles = v;
    }

    void Update()
    {
        // Maps the fraction sum from 0..beam count onto minLength..maxLength without clamping.
        // With 3 beams at 1, 0.5 and 0, and lengths 2 to 8, the result is 2 + 1.5 / 3 × 6 = 5.
        distanceExposed = Scale(relativeDistanceBeam.Sum(), 0, relativeDistanceBeam.Length, minLength, maxLength);
        CalculateCableDistance();
    }

    public void CargoAdded(Rigidbody cargo)
    {
        // Heavier cargo damps swinging more. The drag is set from the defaults plus the mass, not
        // added to the current value.
        hook.angularDrag = defaultAngularDragHook + cargo.mass;
        hook_point_Rotation.angularDrag = defaultAngularDragHookRotation + cargo.mass;
    }

    public void CargoReleased()
    {
        hook.angularDrag = defaultAngularDragHook;
        hook_point_Rotation.angularDrag = defaultAngularDragHookRotation;
    }
    public void CalculateCableDistance()
    {
        totalDistance = hookDistance + distanceExposed;
    }
    private void UpdateAcceleration()
    {
        var rigTrigger = Input.GetAxis("RightTrigger");
        // VelocityChange adds the value straight to velocity regardless of the body's mass.
        craneDescriptor.MainRB.AddForce(
            rigTrigger * forwardAcceleration * craneDescriptor.MainRB.transform.forward, ForceMode.VelocityChange);
        
        var leftTrigger = Input.GetAxis("LeftTrigger");
        craneDescriptor.MainRB.AddForce(
            leftTrigger * forwardAcceleration * craneDescriptor.MainRB.transform.forward, ForceMode.VelocityChange);
    }

    private void UpdateVehicleRotation()
    {
        // Turning only happens while the world-space Z speed exceeds 0.1, so a stationary crane
        // cannot spin in place.
        if (Mathf.Abs(craneDescriptor.MainRB.velocity.z) > 0.1f)
        {
            float rotateInput = Input.GetAxis("LeftJoyHorizontal");

            float rotateAmount = rotationAcceleration * rotateInput;

            Quaternion deltaRotation = Quaternion.Euler(new Vector3(0, rotateAmount, 0) * Time.deltaTime);

            craneDescriptor.MainRB.MoveRotation(craneDescriptor.MainRB.rotation * deltaRotation);
        }
    }

    public void UpdateCraneElbowRotation(float leftJoyVer)
    {        
        var currentAngleX = craneDescriptor.Elbow.localEulerAngles.x;
        // Euler angles come back in the range 0..360, like the limits (270..340). Values below 180
        // are moved to 360..540 before they are compared with them, so the elbow at rest (0.1) is
        // past maxElbowPosition.
        if (currentAngleX < 180)
            currentAngleX += 360;

        // Each direction is blocked only at its own limit. A reading of 300 lets the stick move
        // both ways, while 345 lets it only lower.
        var axisUp = leftJoyVer > 0 && currentAngleX < maxElbowPosition;
        var axisDown = leftJoyVer < 0 && currentAngleX > minElbowPosition;

        if (axisUp || axisDown)
        {

            // Scaled by deltaTime below, so the acceleration value is degrees per second per unit
            // of stick.
            float rotationAmount = craneElbowRotationAcceleration * leftJoyVer;
            Vector3 deltaRotation = new Vector3(rotationAmount, 0, 0);

            craneDescriptor.Elbow.Rotate(deltaRotation * Time.deltaTime, Space.Self);
        }
    }

    public void UpdateBeams(float rightJoyVer)
    {
        float forwardRotationAmount = beamAcceleration * rightJoyVer;
        // Positive stick moves the beam toward lower local Z, which is the direction of
        // maxBeamPosition.
        Vector3 deltaPosition = new Vector3(0, 0, -forwardRotationAmount);
        if (rightJoyVer > 0)
        {
            if (craneDescriptor.Beams[beamId].localPosition.z > maxBeamPosition)
            {
                // A single step can pass the limit because the move is not clamped. Normalize
                // clamps the stored fraction to 0..1.
                craneDescriptor.Beams[beamId].Translate(deltaPosition, Space.Self);
                
                relativeDistanceBeam[beamId] = Normalize(craneDescriptor.Beams[beamId].localPosition.z, minBeamPosition, maxBeamPosition);
            }
            else
            {
                // At the limit this beam is marked fully out and control passes to the next. On
                // the last beam the clamp keeps the index there, so 2 of 3 stays 2.
                relativeDistanceBeam[beamId] = 1;
                beamId = Mathf.Clamp(1 + beamId, 0, craneDescriptor.Beams.Length - 1);
            }
        }
        else if (rightJoyVer < 0)
        {
            if (craneDescriptor.Beams[beamId].localPosition.z < minBeamPosition)
            {
                craneDescriptor.Beams[beamId].Translate(deltaPosition, Space.Self);
                relativeDistanceBeam[beamId] = Normalize(craneDescriptor.Beams[beamId].localPosition.z, minBeamPosition, maxBeamPosition);
            }
            else
            {
                // Mirror of extension: the beam is marked fully in and control steps back one
                // beam, never below 0.
                relativeDistanceBeam[beamId] = 0;
                beamId = Mathf.Clamp(beamId - 1, 0, craneDescriptor.Beams.Length - 1);
            }
        }
    }

    public void UpdateCraneRotation(float rightJoyHor)
    {
        // Only the first idle frames after movement coast. Once LastValue is cleared, zero input
        // falls through and rotates by 0.
        if(rightJoyHor == 0 && LastValue != 0 && !brake)
        {
            DeselerateCraneRotation();
            return;
        }
        LastValue = rightJoyHor;
        // Any active input, or a release with brake set, resets the coast timer so the next
        // release starts a full one-second fade.
        time = 0;
        var rotationAmount = craneRotationAcceleration * rightJoyHor;
        Vector3 deltaRotation = new Vector3(0, rotationAmount, 0);
        craneDescriptor.Body.Rotate(deltaRotation, Space.Self);
    }

    private void DeselerateCraneRotation()
    {
        time += Time.deltaTime;
        // Speed fades linearly to zero over one second. With LastValue 1 and time 0.25, the step
        // is 0.75 × craneRotationAcceleration.
        var rotationAmount = Mathf.Lerp(LastValue, 0, time) * craneRotationAcceleration;
        Vector3 deltaRotation = new Vector3(0, rotationAmount, 0);
        craneDescriptor.Body.Rotate(deltaRotation, Space.Self);
        
        if(time >= 1)
        {
            // Clearing LastValue ends coasting, so the next zero input takes the normal path.
            LastValue = 0;
            time = 0;
        }
        
    }

    public float Normalize(float valor, float min, float max)
    {
        // Clamped linear position of valor between min and max. Values 4, 5 and 8 give 0, 0.25 and
        // 1 for min 4, max 8; it also works with min greater than max.
        return Mathf.Clamp01((valor - min) / (max - min));
    }

    public float Scale(float valor, float min, float max, float nuevoMin, float nuevoMax)
    {
        // Unclamped linear remap. Input outside min..max lands outside nuevoMin..nuevoMax.
        return nuevoMin + (valor - min) / (max - min) * (nuevoMax - nuevoMin);
    }
}
