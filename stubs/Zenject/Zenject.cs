// Stand-in for the Zenject dependency injection package: the host program binds instances and
// injects a GameObject, as a scene context does.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Zenject
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Method)]
    public class InjectAttribute : Attribute
    {
    }

    public class DiContainer
    {
        private readonly Dictionary<Type, object> instances = new Dictionary<Type, object>();

        public void BindInstance<T>(T instance) => instances[typeof(T)] = instance;

        /// <summary>
        /// Fills every [Inject] field and calls every [Inject] method of the MonoBehaviours under the
        /// object, from the bound instances.
        /// </summary>
        public void InjectGameObject(GameObject gameObject)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            foreach (var behaviour in gameObject.GetComponentsInChildren<MonoBehaviour>())
            {
                for (var type = behaviour.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
                {
                    foreach (var field in type.GetFields(flags).Where(f => f.IsDefined(typeof(InjectAttribute))))
                    {
                        field.SetValue(behaviour, instances[field.FieldType]);
                    }
                    foreach (var method in type.GetMethods(flags).Where(m => m.IsDefined(typeof(InjectAttribute))))
                    {
                        method.Invoke(behaviour, method.GetParameters().Select(p => instances[p.ParameterType]).ToArray());
                    }
                }
            }
        }
    }
}
