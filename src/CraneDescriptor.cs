using UnityEngine;

/// <summary>
/// The moving parts of the crane's model.
/// </summary>
public class CraneDescriptor : MonoBehaviour
{
    public Transform[] Beams;
    public Transform Elbow;
    public Transform Body;
    public Rigidbody MainRB;
}

public interface ICraneController
{
    void UpdateCraneElbowRotation(float leftJoyVer);
    void UpdateBeams(float rightJoyVer);
    void UpdateCraneRotation(float rightJoyHor);
}
