// Stand-in for the vehicle physics package, which no registry serves: a vehicle keeps a tyre-friction
// multiplier per wheel and enables its behaviours; the wheel device input talks to no device.
using System;
using UnityEngine;

namespace VehiclePhysics
{
    public class VehicleBase : MonoBehaviour
    {
        public float[] tireFrictionMultiplier = new float[0];

        private void OnEnable()
        {
            foreach (var behaviour in gameObject.GetComponentsInChildren<VehicleBehaviour>())
            {
                behaviour.vehicle = this;
                behaviour.OnEnableVehicle();
            }
        }
    }

    public class VehicleBehaviour : MonoBehaviour
    {
        public VehicleBase vehicle;

        public virtual void OnEnableVehicle()
        {
        }
    }

    public static class VPTireFrictionMultiplier
    {
        public static void SetFrictionMultiplierInAllWheels(VehicleBase vehicle, float multiplier) => Array.Fill(vehicle.tireFrictionMultiplier, multiplier);
    }

    /// <summary>
    /// The steering wheel's force-feedback settings.
    /// </summary>
    public class VPWheelDeviceInput : MonoBehaviour
    {
        public float configuredWheelRange, logicalTireWidth, forceIntensity, weightIntensity, nonLinearBias, reverseMultiplier;
        public float frictionIntensity, damperEffect, frictionEffect, frictionMaxSpeed;
        public bool enableRumble;
        public float rumbleIdleIntensity, rumbleMinIntensity, rumbleMaxIntensity, rumbleMinFrequency, rumbleMaxFrequency;
        public float rumbleMaxVehicleSpeed, rumbleSuspensionGain, rumbleSuspensionCutSpeed, rumbleSuspensionMaxSpeed;
        public bool stallRumbleEffect;
        public float stallMaxIntensity, stallIntensityRpmRatio, stallFrequencyRpmRatio;
        public bool enableTestEffects, enableForce;
        public int force;
        public bool enableSpring;
        public int springSlopeSummand, springSlopeFactor, springSaturationSummand, springSaturationFactor;
        public bool enableDamper;
        public int damperCoefficientSummand, damperCoefficientFactor;
        public bool enableFriction;
        public int frictionCoefficientSummand, frictionCoefficientFactor;
        public bool enableInertia;
        public int inertiaCoefficientSummand, inertiaCoefficientFactor;
        public bool enableSine;
        public int sineMagnitudeSummand, sineMagnitudeFactor;
        public float sineFrequencySummand, sineFrequencyFactor;
    }
}
