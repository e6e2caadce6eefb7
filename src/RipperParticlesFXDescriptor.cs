using UnityEngine;

/// <summary>
/// The ripper's particle systems, its reference object and the range of its emitter height.
/// </summary>
public class RipperParticlesFXDescriptor : MonoBehaviour
{
    public ParticleSystem stones;
    public ParticleSystem stonesSmoke;
    public ParticleSystem ambiental;
    public Transform referenceObject;
    public float minRelativeHeight;
    public float maxRelativeHeight;
    public float minShapePositionY;
    public float maxShapePositionY;
}
