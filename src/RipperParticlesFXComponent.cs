/*
 * Plays ripper dirt-and-stone particles while the ripper is in terrain contact, in D and moving,
 * and stops them otherwise. InjectDependencies gets the gearbox and Init caches the stones shape
 * module and its starting position. OnUpdate does nothing until Init has run. While playing, the
 * emitter shape is moved only vertically, following the descriptor's height over a reference
 * object.
 */
using UnityEngine;
using VehicleDynamics;
using VehicleDynamics.ComponentBasedModel;

public class RipperParticlesFXComponent : BaseVehicleComponent
{
    [SerializeField] private AGXCollisionWithTerrain collisionWithTerrain;
    [SerializeField] private VehicleDynamics.Sensor.SensorControllerComponent sensorControllerComponent;

    [SerializeField] private RipperParticlesFXDescriptor descriptor;
    /// <summary>
    /// Serialized so the latest height above the reference shows in the inspector. It only changes
    /// while particles play.
    /// </summary>
    [SerializeField] private float relativeHeight;

    private bool IsPlayingParticles;
    private ParticleSystem.ShapeModule stonesShape;
    private Vector3 stonesShapePosition;
    private Transform descriptorTransform;
    private float forwardPositionZ;
    private IGearbox gearBox;

    private bool init;

    public override void InjectDependencies(IContainer container)
    {
        gearBox = container.GetVehicleComponent<IGearbox>();
    }

    public override void Init()
    {
        // Requires descriptor.stones to be assigned before Init, since its shape is read without a
        // check.
        stonesShape = descriptor.stones.shape;
        stonesShapePosition = stonesShape.position;
        descriptorTransform = descriptor.transform;
        forwardPositionZ = stonesShapePosition.z;
        init = true;
    }

    public override void OnUpdate()
    {
        if (!init)
        {
            return;
        }

        // Both a Ripper-tagged contact and an active contact are needed.
        var isColliderMatched = collisionWithTerrain.ListHasTag("Ripper") && collisionWithTerrain.inContact;
        var gearboxForwardEnabled = gearBox.GetAutomaticMode() == GearboxAutomaticGear.D;


        // Above 0.1 km/h only, so idling in D produces no effect.
        IsPlayingParticles = isColliderMatched && gearboxForwardEnabled && sensorControllerComponent.SpeedInKmPerHour > 0.1f;

        if (IsPlayingParticles)
        {
            PlayParticles();
        }
        else
        {
            StopParticles();
        }
    }

    private void PlayParticles()
    {
        // The shape is re-fitted every frame while playing, but Play is only called on systems not
        // already emitting, so nothing restarts.
        AdjustStonesParticlesShape();

        if (descriptor.stones && !descriptor.stones.isEmitting)
        {
            descriptor.stones.Play();
        }
        if (descriptor.stonesSmoke && !descriptor.stonesSmoke.isEmitting)
        {
            descriptor.stonesSmoke.Play();
        }
        if (descriptor.ambiental && !descriptor.ambiental.isEmitting)
        {
            descriptor.ambiental.Play();
        }
    }

    private void AdjustStonesParticlesShape()
    {
        relativeHeight = descriptorTransform.position.y - descriptor.referenceObject.position.y;
        // InverseLerp clamps to 0..1. With min 0, max 2 and height 0.5 the factor is 0.25, which
        // places the emitter a quarter of the way from minShapePositionY to maxShapePositionY.
        var normalizedHeight = Mathf.InverseLerp(descriptor.minRelativeHeight, descriptor.maxRelativeHeight, relativeHeight);
        var particlesYPosition = Mathf.Lerp(descriptor.minShapePositionY, descriptor.maxShapePositionY, normalizedHeight);
        // X and Z stay at their Init values. Only height follows the ripper.
        stonesShape.position = new UnityEngine.Vector3(stonesShapePosition.x, particlesYPosition, stonesShapePosition.z);
    }

    private void StopParticles()
    {
        // Stops only the systems that are present and emitting, so repeated idle calls do nothing.
        if (descriptor.stones && descriptor.stones.isEmitting)
        {
            descriptor.stones.Stop();
        }
        if (descriptor.stonesSmoke && descriptor.stonesSmoke.isEmitting)
        {
            descriptor.stonesSmoke.Stop();
        }
        if (descriptor.ambiental && descriptor.ambiental.isEmitting)
        {
            descriptor.ambiental.Stop();
        }

    }
}
