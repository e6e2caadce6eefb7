using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics.ComponentBasedModel
{
    /// <summary>
    /// The vehicle's dynamics: it starts every BaseVehicleComponent under it and updates them each
    /// frame.
    /// </summary>
    public class VehicleComponentContainer : MonoBehaviour, IContainer
    {
        private BaseVehicleComponent[] components;

        public VehicleBase VehicleBase => GetVehicleComponent<VehicleBase>();

        public T GetVehicleComponent<T>() => gameObject.GetComponentInChildren<T>();

        public T GetInteriorComponent<T>() => GetVehicleComponent<T>();

        private void Start()
        {
            components = gameObject.GetComponentsInChildren<BaseVehicleComponent>();
            // Every component gets its dependencies before any is initialized, and all are
            // initialized before any uses its dependencies.
            foreach (var component in components)
            {
                component.InjectDependencies(this);
            }
            foreach (var component in components)
            {
                component.Init();
            }
            foreach (var component in components)
            {
                component.InitWithDependencies();
            }
        }

        private void Update()
        {
            foreach (var component in components)
            {
                component.OnUpdate();
            }
        }
    }
}
