/// <summary>
/// Tests a Unity object through its implicit conversion to bool.
/// </summary>
public static class ObjectUtil
{
    public static bool IsNotNull(UnityEngine.Object obj) => obj;
}
