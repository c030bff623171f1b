using UnityEngine;

/// <summary>
/// Holds the bundle of the map being played.
/// </summary>
public static class AssetBundleSystem
{
    public static AssetBundle bundle;

    public static void OnSetBundle(AssetBundle newBundle)
    {
        bundle = newBundle;
    }

    public static void Unload(bool unloadAllLoadedObjects)
    {
        if (bundle != null)
            bundle.Unload(unloadAllLoadedObjects);

        bundle = null;
    }
}
