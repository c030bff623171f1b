/// <summary>
/// Holds a test-build flag, off by default, and the bundle version string.
/// </summary>
public static class VersionManager
{
    public static bool testVersion = false;
    public static string bundleVersion = "1.0";
}
