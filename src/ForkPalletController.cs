/*
 * Turns the fork's physics contacts into load events. Touching a pallet makes it the current
 * pallet, raises OnPalletIn and hooks the pallet's ground-or-furniture hit and no-hit events.
 * Touching a furniture, ground, box or can object whose parent has a MultiTag raises
 * OnDamagedLoad. On exit, a pallet raises OnPalletOut and its no-hit hook is dropped. An object
 * recorded on contact raises OnStopMovement with a zero normal and is removed from the record.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

public class ForkPalletController : MonoBehaviour
{
    [Inject]
    private IVehicleService vehicleService;

    PalletController currentPalletController;

    public event Action<GameObject> OnPalletIn;
    public event Action OnPalletOut;
    public event Action<GameObject, Vector3> OnStopMovement;
    public event Action OnDamagedLoad;

    /// <summary>
    /// Objects recorded on contact so their exit can be reported. Each qualifying contact adds one
    /// entry and each exit removes one.
    /// </summary>
    List<GameObject> colliderList = new List<GameObject>();

    private void OnCollisionExit(Collision collision)
    {
        // Exit looks for the pallet on the object or its parents, while enter looks only on the
        // touching collider's own object.
        PalletController palletController = collision.gameObject.GetComponentInParent<PalletController>();
        if (palletController != null)
        {
            OnPalletOut?.Invoke();

            // Only the no-hit hook is removed here. The hit hook stays until it fires once.
            if (palletController == currentPalletController)
            {
                currentPalletController.OnPalletNoHitOnGroundOrFurniture -= HandleOnPalletNoHitOnGroundOrFurniture;
            }
        }
        else
        {
            // Objects are recorded when their tag matches even if no parent MultiTag made the
            // contact count as damage, so such objects still raise OnStopMovement on exit.
            if (colliderList.Contains(collision.gameObject))
            {
                OnStopMovement?.Invoke(collision.gameObject, Vector3.zero);
                colliderList.Remove(collision.gameObject);
            }
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        Debug.Log($"Colision {collision.gameObject.name}");

        var collisionNormal = Vector3.zero;
        // Only a pallet replaces the current pallet, so that it is still known when it leaves.
        var palletController = collision.collider.GetComponent<PalletController>();
        if (palletController != null)
        {
            currentPalletController = palletController;
            OnPalletIn?.Invoke(currentPalletController.gameObject);
            // Each handler is removed before it is added, so touching the same pallet twice still
            // subscribes once.
            currentPalletController.OnPalletHitOnGroundOrFurniture -= HandleOnPalletHitOnGroundOrFurniture;
            currentPalletController.OnPalletHitOnGroundOrFurniture += HandleOnPalletHitOnGroundOrFurniture;
            currentPalletController.OnPalletNoHitOnGroundOrFurniture -= HandleOnPalletNoHitOnGroundOrFurniture;
            currentPalletController.OnPalletNoHitOnGroundOrFurniture += HandleOnPalletNoHitOnGroundOrFurniture;
        }
        else if (CheckMultiTagGO(collision, ref collisionNormal))
        {
            OnDamagedLoad?.Invoke();
        }
    }

    private void HandleOnPalletNoHitOnGroundOrFurniture(Collision collision)
    {
        OnStopMovement?.Invoke(collision.gameObject, Vector3.zero);
    }

    private void HandleOnPalletHitOnGroundOrFurniture(Collision collision)
    {
        // The handler removes itself, so a pallet reports damage at most once per subscription
        // until the fork touches it again.
        if (ObjectUtil.IsNotNull(currentPalletController) && currentPalletController.OnPalletHitOnGroundOrFurniture != null)
        {
            currentPalletController.OnPalletHitOnGroundOrFurniture -= HandleOnPalletHitOnGroundOrFurniture;
        }
        OnDamagedLoad?.Invoke();
    }

    private IEnumerator DelayedStopMovement(Collision collision)
    {
        // Waits two physics steps before reporting. It reads contacts[0], so the collision must
        // have at least one contact.
        yield return new WaitForFixedUpdate();
        yield return new WaitForFixedUpdate();
        OnStopMovement?.Invoke(collision.gameObject, collision.contacts[0].normal);
    }

    bool CheckMultiTagGO(Collision collision, ref Vector3 collisionNormal)
    {
        bool hasTag = false;
        bool checkMainTagGameObject = false;
        MultiTag multiTag = collision.gameObject.GetComponent<MultiTag>();
        // Falls back to the parent when the touched object has no MultiTag of its own.
        if (multiTag == null && collision.transform.parent != null)
        {
            multiTag = collision.transform.parent.GetComponent<MultiTag>();
        }
        // The parent's MultiTag is checked separately from the one used for tags. Without it the
        // contact is recorded but reported as not damaging.
        var mainTag = collision.transform.parent != null ? collision.transform.parent.GetComponent<MultiTag>() : null;
        if(mainTag != null)
        {
            checkMainTagGameObject = true;
        }

        if (multiTag != null)
        {
            if (multiTag.gameObject.HasTag(Tags.Furniture) || multiTag.gameObject.HasTag(Tags.Ground) || multiTag.gameObject.HasTag(Tags.Box) || multiTag.gameObject.HasTag(Tags.Can))
            {
                // The first contact sets hasTag and ends the loop, so at most one normal is taken
                // and one entry added. With no contacts, nothing is added and the result is false.
                for (int i = 0; i < collision.contacts.Length && !hasTag; i++)
                {
                    ContactPoint contact = collision.contacts[i];
                    collisionNormal = contact.normal.normalized;
                    hasTag = true;
                    colliderList.Add(collision.gameObject);
                }
            }
        }

        return hasTag && checkMainTagGameObject;
    }
}
