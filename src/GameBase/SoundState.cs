/*
 * Two enums; FreeUpgradeMode.None is 0, the value an unset field of that type holds.
 */
namespace GameBase
{
    public enum SoundState
    {
        MenuMusic,
        ButtonClickSound,
        PopupSound,
        LevelComplete,
        LevelFail,
        PlayerBlocked,
        PlayerMerged,
        PlayerMove
    }

    public enum FreeUpgradeMode
    {
        None,
        RewardedVideo
    }
}
