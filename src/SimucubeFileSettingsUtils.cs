using System.IO;
using UnityEngine;
using VehiclePhysics;
using static WriteTempFileUtils;

/// <summary>
/// Copies steering-wheel force-feedback settings from a JSON file onto a VPWheelDeviceInput, one
/// field at a time.
/// </summary>
public static class SimucubeFileSettingsUtils
{
    /// <summary>
    /// The file must exist, because File.ReadAllText throws if it is missing. Only its directory is
    /// created first.
    /// </summary>
    public static void LoadFromJSON(string fileName, VPWheelDeviceInput vpWheelDeviceInput)
    {
        CreateDirectory(ExtractDirectory(fileName));
        string text = File.ReadAllText(fileName);
        // JsonUtility leaves fields that are absent from the JSON at their C# defaults (0 or
        // false), and those values are still copied below, so a partial file zeroes the settings
        // it omits.
        SimucubeFileSettings @object = JsonUtility.FromJson<SimucubeFileSettings>(text);

        // The list below copies every field, so a field added to SimucubeFileSettings has no
        // effect until a matching line is added here.
        vpWheelDeviceInput.configuredWheelRange = @object.configuredWheelRange;
        vpWheelDeviceInput.logicalTireWidth = @object.logicalTireWidth;
        vpWheelDeviceInput.forceIntensity = @object.forceIntensity;
        vpWheelDeviceInput.weightIntensity = @object.weightIntensity;
        vpWheelDeviceInput.nonLinearBias = @object.nonLinearBias;
        vpWheelDeviceInput.reverseMultiplier = @object.reverseMultiplier;
        vpWheelDeviceInput.frictionIntensity = @object.frictionIntensity;
        vpWheelDeviceInput.damperEffect = @object.damperEffect;
        vpWheelDeviceInput.frictionEffect = @object.frictionEffect;
        vpWheelDeviceInput.frictionMaxSpeed = @object.frictionMaxSpeed;
        vpWheelDeviceInput.enableRumble = @object.enableRumble;
        vpWheelDeviceInput.rumbleIdleIntensity = @object.rumbleIdleIntensity;
        vpWheelDeviceInput.rumbleMinIntensity = @object.rumbleMinIntensity;
        vpWheelDeviceInput.rumbleMaxIntensity = @object.rumbleMaxIntensity;
        vpWheelDeviceInput.rumbleMinFrequency = @object.rumbleMinFrequency;
        vpWheelDeviceInput.rumbleMaxFrequency = @object.rumbleMaxFrequency;
        vpWheelDeviceInput.rumbleMaxVehicleSpeed = @object.rumbleMaxVehicleSpeed;
        vpWheelDeviceInput.rumbleSuspensionGain = @object.rumbleSuspensionGain;
        vpWheelDeviceInput.rumbleSuspensionCutSpeed = @object.rumbleSuspensionCutSpeed;
        vpWheelDeviceInput.rumbleSuspensionMaxSpeed = @object.rumbleSuspensionMaxSpeed;
        vpWheelDeviceInput.stallRumbleEffect = @object.stallRumbleEffect;
        vpWheelDeviceInput.stallMaxIntensity = @object.stallMaxIntensity;
        vpWheelDeviceInput.stallIntensityRpmRatio = @object.stallIntensityRpmRatio;
        vpWheelDeviceInput.stallFrequencyRpmRatio = @object.stallFrequencyRpmRatio;
        vpWheelDeviceInput.enableTestEffects = @object.enableTestEffects;
        vpWheelDeviceInput.enableForce = @object.enableForce;
        vpWheelDeviceInput.force = @object.force;
        vpWheelDeviceInput.enableSpring = @object.enableSpring;
        vpWheelDeviceInput.springSlopeSummand = @object.springSlopeSummand;
        vpWheelDeviceInput.springSlopeFactor = @object.springSlopeFactor;
        vpWheelDeviceInput.springSaturationSummand = @object.springSaturationSummand;
        vpWheelDeviceInput.springSaturationFactor = @object.springSaturationFactor;
        vpWheelDeviceInput.enableDamper = @object.enableDamper;
        vpWheelDeviceInput.damperCoefficientSummand = @object.damperCoefficientSummand;
        vpWheelDeviceInput.damperCoefficientFactor = @object.damperCoefficientFactor;
        vpWheelDeviceInput.enableFriction = @object.enableFriction;
        vpWheelDeviceInput.frictionCoefficientSummand = @object.frictionCoefficientSummand;
        vpWheelDeviceInput.frictionCoefficientFactor = @object.frictionCoefficientFactor;
        vpWheelDeviceInput.enableInertia = @object.enableInertia;
        vpWheelDeviceInput.inertiaCoefficientSummand = @object.inertiaCoefficientSummand;
        vpWheelDeviceInput.inertiaCoefficientFactor = @object.inertiaCoefficientFactor;
        vpWheelDeviceInput.enableSine = @object.enableSine;
        vpWheelDeviceInput.sineMagnitudeSummand = @object.sineMagnitudeSummand;
        vpWheelDeviceInput.sineMagnitudeFactor = @object.sineMagnitudeFactor;
        vpWheelDeviceInput.sineFrequencySummand = @object.sineFrequencySummand;
        vpWheelDeviceInput.sineFrequencyFactor = @object.sineFrequencyFactor;
    }

    /// <summary>
    /// JsonUtility needs [Serializable] and public fields. The field names must match the JSON keys
    /// exactly, or the value silently stays at its default.
    /// </summary>
    [System.Serializable]
    public class SimucubeFileSettings
    {
        public float configuredWheelRange;
        public float logicalTireWidth;
        public float forceIntensity;
        public float weightIntensity;
        public float nonLinearBias;
        public float reverseMultiplier;
        public float frictionIntensity;
        public float damperEffect;
        public float frictionEffect;
        public float frictionMaxSpeed;
        public bool enableRumble;
        public float rumbleIdleIntensity;
        public float rumbleMinIntensity;
        public float rumbleMaxIntensity;
        public float rumbleMinFrequency;
        public float rumbleMaxFrequency;
        public float rumbleMaxVehicleSpeed;
        public float rumbleSuspensionGain;
        public float rumbleSuspensionCutSpeed;
        public float rumbleSuspensionMaxSpeed;
        public bool stallRumbleEffect;
        public float stallMaxIntensity;
        public float stallIntensityRpmRatio;
        public float stallFrequencyRpmRatio;
        public bool enableTestEffects;
        public bool enableForce;
        /// <summary>
        /// The effect strengths from here down are ints, so a JSON value such as 1.5 is not read as
        /// a fractional strength.
        /// </summary>
        public int force;
        public bool enableSpring;
        public int springSlopeSummand;
        public int springSlopeFactor;
        public int springSaturationSummand;
        public int springSaturationFactor;
        public bool enableDamper;
        public int damperCoefficientSummand;
        public int damperCoefficientFactor;
        public bool enableFriction;
        public int frictionCoefficientSummand;
        public int frictionCoefficientFactor;
        public bool enableInertia;
        public int inertiaCoefficientSummand;
        public int inertiaCoefficientFactor;
        public bool enableSine;
        public int sineMagnitudeSummand;
        public int sineMagnitudeFactor;
        public float sineFrequencySummand;
        public float sineFrequencyFactor;
    }
}
