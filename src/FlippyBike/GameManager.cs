/*
 * Declares shared data types: milestone kinds, serializable bike records with fuel and speed
 * upgrade tiers, game screen and popup states, and rewarded-video modes.
 */
using UnityEngine;
using System;
using GameBase;

/// <summary>
/// Members take implicit values 0 to 5 in declaration order, so inserting or reordering members
/// changes their numeric values.
/// </summary>
public enum MileStoneType{
    STAGE_COMPLETION,
    FLIPS_IN_SINGLE_RUN,
    TRAVEL_IN_SINGLE_RUN,
    TOTAL_FLIPS,
    PERFECT_LANDINGS_IN_ROW,
    COINS_IN_SINGLE_RUN

}

namespace FlippyBike
{
    /// <summary>
    /// As a struct, a copy read from an array or list is independent, so editing its fields leaves
    /// the stored element unchanged until written back.
    /// </summary>
    [Serializable]
    public struct BikeSerialized
    {
        public string _name;
        public int _id;
        public int _price;
        public float _pick;
        public float _flipSpeed;
        /// <summary>
        /// Fuel and Speed are nested structs, so they are copied along with the enclosing bike
        /// record.
        /// </summary>
        public Fuel _fuel;
        public Speed _speed;
        public PlayerDataController.BikeState state;
    }

    [Serializable]
    public struct Fuel
    {
        public int level;
        public int nextUpgradePrice;
        public float fuelAmount;
    }
    [Serializable]
    public struct Speed
    {
        public int level;
        public int nextUpgradePrice;
        public float topSpeed;
    }
}
namespace GameBase
{
    /// <summary>
    /// none is the first member, value 0, so a default GameState equals none.
    /// </summary>
    public enum GameState
    {
        none,
        IntroVideo,
        MainMenu,
        EpisodeSelectMenu,
        ModeSelectMenu,
        VehicleSelectMenu,
        LevelSelectMenu,
        LoadingMenu,
        GamePlay,
        GamePausePopup,
        GamePlayExit,
        LevelCompletePopup,
        LevelFailPopup,
        LevelOutOfTimePopup,
        GameRatingPopup,
        GameSettingsPopup,
        UnlockEpisodePopup,
        UnlockLevelPopup,
        LockedLevelPopup,
        SkipLevelPopup,
        ShowSolutionPopup,
        OfflineRewardPopup,
        CharacterSelectMenu,
        ReviveMenu,
        RestorePopup,
        PointerLoading,
        InappFailed,
        NoPurchaseRestorePopup,
        ConnectionErrorPopup,
        NewBestScorePopup
    }

    public enum RewardedVideoMode
    {
        OFFLINECOINS,
        ENGINE,
        FUEL,
        COINSPERFLIP,
    }
}
