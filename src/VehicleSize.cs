/*
 * Measures one layer's box colliders as a single box in the vehicle's local space, then maps that
 * box's front and back face centres back to world points. The constructor fixes the centre and
 * size once, so later collider changes are not reflected.
 */
using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics
{
    /// <summary>
    /// The bounds, in the vehicle's local space, of its box colliders on one layer.
    /// </summary>
    public class VehicleSize
    {
        private readonly Transform vehicleTransform;

        public VehicleSize(VehicleBase vehicle, string layer)
        {
            vehicleTransform = vehicle.transform;
            var layerIndex = LayerMask.NameToLayer(layer);
            // With no box on the layer, min and max keep these extremes, so the size becomes
            // negative infinity and the centre 0.
            var min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            var max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
            foreach (var box in vehicle.gameObject.GetComponentsInChildren<BoxCollider>())
            {
                if (box.gameObject.layer != layerIndex)
                {
                    continue;
                }
                // The eight corners of the box, from its space to the vehicle's.
                for (var i = 0; i < 8; i++)
                {
                    // Bits 0, 1 and 2 of i choose minus or plus half the size on x, y and z; i = 5
                    // gives (+x, -y, +z).
                    var corner = box.center + new Vector3(box.size.x * ((i & 1) - 0.5f), box.size.y * ((i >> 1 & 1) - 0.5f), box.size.z * ((i >> 2) - 0.5f));
                    var local = vehicleTransform.InverseTransformPoint(box.transform.TransformPoint(corner));
                    min = Vector3.Min(min, local);
                    max = Vector3.Max(max, local);
                }
            }
            LocalCenter = (min + max) / 2;
            Size = max - min;
        }

        public Vector3 LocalCenter { get; }
        public Vector3 Size { get; }

        public Vector3 GetFrontPosition() => vehicleTransform.TransformPoint(LocalCenter + Vector3.forward * (Size.z / 2));
        public Vector3 GetBackPosition() => vehicleTransform.TransformPoint(LocalCenter - Vector3.forward * (Size.z / 2));
    }
}
