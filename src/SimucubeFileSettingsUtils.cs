/*
 * Loads wheel force-feedback settings from a JSON file and copies them onto a VPWheelDeviceInput.
 * The path is passed through the directory helpers first, then the whole file is read as text.
 * JsonUtility parses the text into SimucubeFileSettings, and every parsed field is assigned to the
 * device field of the same name. The copy happens only after a successful read and parse, so a
 * failure leaves the device input unchanged. There is no partial or merge mode: each listed device
 * field is overwritten with the file's value, or with the type's default when the key is absent.
 */
using System.IO;
using UnityEngine;
using VehiclePhysics;
using static WriteTempFileUtils;

public static class SimucubeFileSettingsUtils
{
    public static void LoadFromJSON(string fileName, VPWheelDeviceInput vpWheelDeviceInput)
    {
        CreateDirectory(ExtractDirectory(fileName));
        // File.ReadAllText throws if the file is missing or unreadable. The exception reaches the
        // caller before any device field is touched.
        string text = File.ReadAllText(fileName);
        // JsonUtility matches JSON keys to public field names. Absent keys keep 0 or false,
        // unknown keys are ignored and malformed text throws.
        SimucubeFileSettings settings = JsonUtility.FromJson<SimucubeFileSettings>(text);

        // From here every field is copied unconditionally, so a key missing from the file sets the
        // device value to 0 or false rather than leaving it as it was.
        vpWheelDeviceInput.configuredWheelRange = settings.configuredWheelRange;
        vpWheelDeviceInput.logicalTireWidth = settings.logicalTireWidth;
        vpWheelDeviceInput.forceIntensity = settings.forceIntensity;
        vpWheelDeviceInput.weightIntensity = settings.weightIntensity;
        vpWheelDeviceInput.nonLinearBias = settings.nonLinearBias;
        vpWheelDeviceInput.reverseMultiplier = settings.reverseMultiplier;
        vpWheelDeviceInput.frictionIntensity = settings.frictionIntensity;
        vpWheelDeviceInput.damperEffect = settings.damperEffect;
        vpWheelDeviceInput.frictionEffect = settings.frictionEffect;
        vpWheelDeviceInput.frictionMaxSpeed = settings.frictionMaxSpeed;
        vpWheelDeviceInput.enableRumble = settings.enableRumble;
        vpWheelDeviceInput.rumbleIdleIntensity = settings.rumbleIdleIntensity;
        vpWheelDeviceInput.rumbleMinIntensity = settings.rumbleMinIntensity;
        vpWheelDeviceInput.rumbleMaxIntensity = settings.rumbleMaxIntensity;
        vpWheelDeviceInput.rumbleMinFrequency = settings.rumbleMinFrequency;
        vpWheelDeviceInput.rumbleMaxFrequency = settings.rumbleMaxFrequency;
        vpWheelDeviceInput.rumbleMaxVehicleSpeed = settings.rumbleMaxVehicleSpeed;
        vpWheelDeviceInput.rumbleSuspensionGain = settings.rumbleSuspensionGain;
        vpWheelDeviceInput.rumbleSuspensionCutSpeed = settings.rumbleSuspensionCutSpeed;
        vpWheelDeviceInput.rumbleSuspensionMaxSpeed = settings.rumbleSuspensionMaxSpeed;
        vpWheelDeviceInput.stallRumbleEffect = settings.stallRumbleEffect;
        vpWheelDeviceInput.stallMaxIntensity = settings.stallMaxIntensity;
        vpWheelDeviceInput.stallIntensityRpmRatio = settings.stallIntensityRpmRatio;
        vpWheelDeviceInput.stallFrequencyRpmRatio = settings.stallFrequencyRpmRatio;
        vpWheelDeviceInput.enableTestEffects = settings.enableTestEffects;
        vpWheelDeviceInput.enableForce = settings.enableForce;
        vpWheelDeviceInput.force = settings.force;
        vpWheelDeviceInput.enableSpring = settings.enableSpring;
        vpWheelDeviceInput.springSlopeSummand = settings.springSlopeSummand;
        vpWheelDeviceInput.springSlopeFactor = settings.springSlopeFactor;
        vpWheelDeviceInput.springSaturationSummand = settings.springSaturationSummand;
        vpWheelDeviceInput.springSaturationFactor = settings.springSaturationFactor;
        vpWheelDeviceInput.enableDamper = settings.enableDamper;
        vpWheelDeviceInput.damperCoefficientSummand = settings.damperCoefficientSummand;
        vpWheelDeviceInput.damperCoefficientFactor = settings.damperCoefficientFactor;
        vpWheelDeviceInput.enableFriction = settings.enableFriction;
        vpWheelDeviceInput.frictionCoefficientSummand = settings.frictionCoefficientSummand;
        vpWheelDeviceInput.frictionCoefficientFactor = settings.frictionCoefficientFactor;
        vpWheelDeviceInput.enableInertia = settings.enableInertia;
        vpWheelDeviceInput.inertiaCoefficientSummand = settings.inertiaCoefficientSummand;
        vpWheelDeviceInput.inertiaCoefficientFactor = settings.inertiaCoefficientFactor;
        vpWheelDeviceInput.enableSine = settings.enableSine;
        vpWheelDeviceInput.sineMagnitudeSummand = settings.sineMagnitudeSummand;
        vpWheelDeviceInput.sineMagnitudeFactor = settings.sineMagnitudeFactor;
        vpWheelDeviceInput.sineFrequencySummand = settings.sineFrequencySummand;
        vpWheelDeviceInput.sineFrequencyFactor = settings.sineFrequencyFactor;
    }

    /// <summary>
    /// Field names here are the JSON keys. Renaming one silently stops that key loading and turns
    /// the device value into its default.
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
        /// <summary>
        /// Booleans are read from JSON true and false values.
        /// </summary>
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
        /// From here the test-effect magnitudes and coefficients are ints, while the two sine
        /// frequency values below are floats.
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
