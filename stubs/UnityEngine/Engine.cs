// Stand-in for the Unity engine's services (Unity does not run here): input axes and the frame time
// are set by the host program, the log and the gizmo renderer print to the console, and JSON is read
// with System.Text.Json.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace UnityEngine
{
    public static class Input
    {
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var value) ? value : 0;
    }

    public static class Time
    {
        public static float deltaTime;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class JsonUtility
    {
        // Fields absent from the JSON stay at their defaults.
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, new JsonSerializerOptions { IncludeFields = true });
    }

    /// <summary>
    /// Prints each shape it is asked to draw, in world space.
    /// </summary>
    public static class Gizmos
    {
        public static Color color;
        public static Matrix4x4 matrix = Matrix4x4.identity;

        public static void DrawSphere(Vector3 center, float radius) =>
            Debug.Log($"sphere {color} at {matrix.MultiplyPoint3x4(center)} radius {radius:F2}");

        public static void DrawCube(Vector3 center, Vector3 size) =>
            Debug.Log($"cube {color} at {matrix.MultiplyPoint3x4(center)} size {size}");
    }

    public static class LayerMask
    {
        public static readonly List<string> layers = new List<string> { "Default" };

        public static int NameToLayer(string layerName) => layers.IndexOf(layerName);
    }

    public class WaitForFixedUpdate
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    public class HeaderAttribute : Attribute
    {
        public readonly string header;

        public HeaderAttribute(string header)
        {
            this.header = header;
        }
    }
}

namespace UnityEngine.Playables
{
}
