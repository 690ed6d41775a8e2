using System;
using System.Collections.Generic;
using GameBase;

namespace FlippyBike
{
    /// <summary>
    /// The bikes' stats as scene data. currentBikeID indexes BikeManager.bikes and bikeList alike.
    /// </summary>
    public class PlayerDataController : SingeltonBase<PlayerDataController>
    {
        public enum BikeState
        {
            Locked,
            Unlocked,
            Selected
        }

        public int currentBikeID;
        public PlayerData playerData = new PlayerData();
    }

    [Serializable]
    public class PlayerData
    {
        public List<BikeSerialized> bikeList = new List<BikeSerialized>();

        public int GetCoinsPerFlip()
        {
            return UserPrefs.CoinsPerFlip;
        }
    }
}
