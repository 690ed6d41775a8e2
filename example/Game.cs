// Registers what the Unity player's build holds: player settings, layers, the scenes in build order and the prefabs.
using System.Runtime.CompilerServices;
using GameBase;
using UnityEngine;

[assembly: InternalsVisibleTo("tests")]

static class Game
{
    public static void Register()
    {
        Host.Reset();
        Host.SetPlayerSettings("Flippy Bike", "Example Studio", "1.0");
        Host.RegisterLayer(8, "Bike");
        Host.RegisterLayer(9, "Driver");
        Host.RegisterScene("Splash", () => Make.Obj("SceneHandler", null, typeof(SceneHandler)));
        Host.RegisterScene(Constants.sceneMainMenu, PluginsScene.Build);
        Host.RegisterScene(Constants.sceneGamePlay, GamePlayScene.Build);
        PluginsScene.RegisterPrefabs();
    }
}
