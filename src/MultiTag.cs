/*
 * Lets an object carry several tags from a fixed set; HasTag returns false for an object without a
 * MultiTag instead of failing.
 */
using System.Collections.Generic;
using UnityEngine;

public enum Tags
{
    Furniture,
    Ground,
    Box,
    Can
}

/// <summary>
/// The tags an object carries.
/// </summary>
public class MultiTag : MonoBehaviour
{
    public List<Tags> tags = new List<Tags>();
}

public static class MultiTagExtensions
{
    public static bool HasTag(this GameObject gameObject, Tags tag)
    {
        var multiTag = gameObject.GetComponent<MultiTag>();
        return multiTag != null && multiTag.tags.Contains(tag);
    }
}
