// The Plugins scene (the persistent managers) and the menu, popup and FlyingCoin prefabs.
static class PluginsScene
{
    public static void Build() { }
    public static void RegisterPrefabs() { }
}
