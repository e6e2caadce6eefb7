using System;
using UnityEngine;

/// <summary>
/// Tells whether the pallet hit the ground or furniture too hard, or was set down.
/// </summary>
public class PalletController : MonoBehaviour
{
    public Action<Collision> OnPalletHitOnGroundOrFurniture;
    public Action<Collision> OnPalletNoHitOnGroundOrFurniture;

    [SerializeField] private float maxImpactSpeed = 2f;

    private void OnCollisionEnter(Collision collision)
    {
        if (!collision.gameObject.HasTag(Tags.Ground) && !collision.gameObject.HasTag(Tags.Furniture))
        {
            return;
        }
        if (collision.relativeVelocity.magnitude > maxImpactSpeed)
        {
            OnPalletHitOnGroundOrFurniture?.Invoke(collision);
        }
        else
        {
            OnPalletNoHitOnGroundOrFurniture?.Invoke(collision);
        }
    }
}
