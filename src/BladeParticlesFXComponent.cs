/*
 * Plays blade dirt-and-stone particles while the blade is digging and moves their emitter shape to
 * follow the blade. InjectDependencies gets the gearbox and Init caches the stones shape module
 * with its starting position and X scale. OnUpdate does nothing until Init has run. After that it
 * decides play or stop each frame from terrain contact, gear and speed. While the particles play,
 * AdjustStonesParticlesShape runs every frame and sets the shape's height, width and sideways
 * offset from the blade's height over a ground reference and its tilt.
 */
using UnityEngine;
using UnityEngine.Playables;
using VehicleDynamics;
using VehicleDynamics.ComponentBasedModel;
using VehicleDynamics.Sensor;

public class BladeParticlesFXComponent : BaseVehicleComponent
{
    [SerializeField] private AGXCollisionWithTerrain collisionWithTerrain;
    [SerializeField] private SensorControllerComponent sensorControllerComponent;
    [SerializeField] private BladeParticlesFXDescriptor descriptor;

    private bool IsPlayingParticles;
    /// <summary>
    /// Stones shape X scale read at Init. It is the full width when the blade is level or both
    /// corners are below ground, and half of it is the upper bound of the partial-burial width.
    /// </summary>
    private float maxScaleX;
    private float forwardScaleY;
    private float forwardPositionZ;
    /// <summary>
    /// A particle-system module is a handle onto the live system, so the position and scale writes
    /// through this cached copy still change the emitter.
    /// </summary>
    private ParticleSystem.ShapeModule stonesShape;
    /// <summary>
    /// Shape position at Init. Its X is the centred offset and its Z is kept on every later write.
    /// </summary>
    private Vector3 stonesShapePosition;
    private Transform descriptorTransform;
    private IGearbox gearBox;

    private bool init;
    public override void Init()
    {
        // Reads descriptor.stones without a null check, so it must be assigned before Init; the
        // Play and Stop paths tolerate it being absent.
        stonesShape = descriptor.stones.shape;
        stonesShapePosition = stonesShape.position;
        maxScaleX = stonesShape.scale.x;
        descriptorTransform = descriptor.transform;
        forwardPositionZ = stonesShape.position.z;
        forwardScaleY = stonesShape.scale.y;
        init = true;
    }

    public override void InjectDependencies(IContainer container)
    {
        gearBox = container.GetVehicleComponent<IGearbox>();
    }

    public override void OnUpdate()
    {
        if (!init)
        {
            return;
        }

        // Both the Bucket tag on a contact and an active contact are needed. A tagged entry alone
        // does not count.
        var isColliderMatched = collisionWithTerrain.ListHasTag("Bucket") && collisionWithTerrain.inContact;
        var gearboxForwardEnabled = gearBox.GetAutomaticMode() == GearboxAutomaticGear.D;

        // The 0.1 km/h threshold keeps the effect off while the machine is stationary but in D.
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
        // already emitting, so a running effect is not restarted.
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

    private void StopParticles()
    {
        // Stop is only called on systems that are emitting, so calling this every idle frame is
        // cheap and repeats nothing.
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

    private void AdjustStonesParticlesShape()
    {
        // Obtener la diferencia relativa en Y entre el objeto y el objeto de referencia
        var relativeHeight = descriptorTransform.position.y - descriptor.groundLevelReference.position.y;

        // Normalizar la altura relativa entre 0 y 1 para interpolar las posiciones
        var normalizedHeight = Mathf.InverseLerp(descriptor.minRelativeHeight, descriptor.maxRelativeHeight, relativeHeight);

        // Interpolar la posición Y de las partículas basada en la altura relativa
        var particlesYPosition = Mathf.Lerp(descriptor.minShapeY, descriptor.maxShapeY, normalizedHeight);

        // A corner counts as "in water" when its world Y is below the ground reference's Y.
        var isLeftCornerInWater = descriptor.leftCornerTransform.position.y < descriptor.groundLevelReference.position.y;
        var isRightCornerInWater = descriptor.rightCornerTransform.position.y < descriptor.groundLevelReference.position.y;

        // Y component of the blade's right axis: zero when level side to side, signed by which end
        // is higher.
        var forwardTiltSign = descriptorTransform.right.y;
        var absTilt = Mathf.Abs(forwardTiltSign);

        var calculatedScaleX = 0f;
        var calculatedOffsetX = 0f;

        // && binds tighter than ||, so full width applies when both corners are below ground, or
        // when the tilt is under minTilt whatever the corners do.
        if (isLeftCornerInWater && isRightCornerInWater || absTilt < descriptor.minTilt)
        {
            calculatedScaleX = maxScaleX;
            calculatedOffsetX = stonesShapePosition.x;
        }
        else
        {
            var offsetDirection = Mathf.Sign(forwardTiltSign);

            var leftCornerBuriedAmount = descriptor.groundLevelReference.position.y - descriptor.leftCornerTransform.position.y;
            var rightCornerBuriedAmount = descriptor.groundLevelReference.position.y - descriptor.rightCornerTransform.position.y;
            // Depth of the deeper corner. It is negative when both are above ground, and Lerp then
            // clamps t to 0.
            var maxBuriedAmount = rightCornerBuriedAmount > leftCornerBuriedAmount ? rightCornerBuriedAmount : leftCornerBuriedAmount;
            // Lerp clamps t to 0..1. For example, minScaleX 1, maxScaleX 4, depth 0.5 and factor 1
            // give t 0.5 and width 1 + (2 − 1) × 0.5 = 1.5.
            calculatedScaleX = Mathf.Lerp(descriptor.minScaleX, maxScaleX / 2f, maxBuriedAmount * descriptor.scaleReductionFactor);
            // The offset runs from maxOffsetX toward minOffsetX as burial grows, mirrored to the
            // side given by the tilt sign.
            calculatedOffsetX = Mathf.Lerp(descriptor.maxOffsetX * offsetDirection, descriptor.minOffsetX * offsetDirection, maxBuriedAmount * descriptor.offsetFactor);

            // A tilted blade raises the emitter by a fixed amount per unit of tilt on top of the
            // height interpolation.
            var heightOffset = absTilt * descriptor.tiltHeightFactor;
            particlesYPosition += heightOffset;
        }

        stonesShape.position = new Vector3(calculatedOffsetX, particlesYPosition, stonesShapePosition.z);
        // Only X scale is driven. Y and Z keep whatever the shape currently has.
        stonesShape.scale = new Vector3(calculatedScaleX, stonesShape.scale.y, stonesShape.scale.z);
    }
}
