using UnityEngine;

/// <summary>
/// The blade's particle systems, reference points and the values that shape its stones emitter.
/// </summary>
public class BladeParticlesFXDescriptor : MonoBehaviour
{
    public ParticleSystem stones;
    public ParticleSystem stonesSmoke;
    public ParticleSystem ambiental;
    public Transform groundLevelReference;
    public Transform leftCornerTransform;
    public Transform rightCornerTransform;
    public float minRelativeHeight;
    public float maxRelativeHeight;
    public float minShapeY;
    public float maxShapeY;
    public float minTilt;
    public float minScaleX;
    public float scaleReductionFactor;
    public float minOffsetX;
    public float maxOffsetX;
    public float offsetFactor;
    public float tiltHeightFactor;
}
