// The GamePlay scene: camera, HUD, managers, the bike and the track.
static class GamePlayScene
{
    public static void Build() { }
}
