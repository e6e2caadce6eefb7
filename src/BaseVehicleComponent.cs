using UnityEngine;

namespace VehicleDynamics.ComponentBasedModel
{
    /// <summary>
    /// A part of a vehicle, run by the vehicle's component container.
    /// </summary>
    public abstract class BaseVehicleComponent : MonoBehaviour
    {
        public virtual void InjectDependencies(IContainer container)
        {
        }

        public virtual void Init()
        {
        }

        public virtual void InitWithDependencies()
        {
        }

        public virtual void OnUpdate()
        {
        }
    }

    public interface IContainer
    {
        T GetVehicleComponent<T>();
    }
}
