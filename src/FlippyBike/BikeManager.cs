/*
 * Picks the active bike from the saved bike ID and, outside the gameplay scene, copies that bike's
 * stored stats into its PlayerMove. It then hands the bike and its rider to the camera manager and
 * applies textures to the bike and the character. Other scripts reach it through the static
 * instance.
 */
using TPC.CameraScripts;
using UnityEngine;

namespace FlippyBike
{
    public class BikeManager : MonoBehaviour
    {
        #region Singleton

        /// <summary>
        /// Set in OnEnable and cleared in OnDisable. A second enabled manager logs an error and
        /// leaves the first one in place.
        /// </summary>
        public static BikeManager instance;

        #endregion Singleton

        public int currentBikeID;
        public PlayerMove[] bikes;
        public PlayerMove currentBike;
        public GameObject player;
        public CameraManager cameraManager;

        [Header("Character Management")]
        public GameObject Character;

        public void AssignTexture()
        {
            // Even saved indices pick the first texture set. For example, index 3 gives 3 % 2 = 1,
            // so false.
            bool bike1 = GameBase.UserPrefs.CurrentBikeIndex % 2 == 0;
            if (currentBike.GetComponent<TextureAssigner>())
                currentBike.GetComponent<TextureAssigner>().AssignTextureToBike(bike1);
            AssignTextureToPlayer();
        }

        public void AssignTextureToPlayer()
        {
            Character.GetComponent<TextureAssigner>().AssignTextureToBike(true);
        }


        void Awake()
        {
            // Awake reads PlayerDataController.Instance, so that controller must exist before this
            // object wakes.
            currentBikeID = PlayerDataController.Instance.currentBikeID;
            currentBike = bikes[currentBikeID];
        }

        // Use this for initialization
        void Start()
        {
            SetupStartBike();
        }

        public void SetupStartBike()
        {
            // The stats and camera references are set up only outside the gameplay scene; textures
            // are applied in every case.
            if (!GameBase.GamePlayManager.instance.inGamplayScene)
            {
                SetupSelectedBike();
            }
            AssignTexture();
       
            AssignTextureToPlayer();
        }

        public void SetupSelectedBike()
        {
            SetupBikeValues();

            // player is taken from the same array entry as currentBike, so the camera gets a
            // matching bike and rider.
            player = bikes[currentBikeID].player;
            cameraManager.setBikeReferences(currentBike, player);
        }

        public void SetupBikeValues()
        {
            // Copies top speed, pick and flip speed from the saved bike data into the PlayerMove
            // used in play.
            bikes[currentBikeID].velocityThreshold = PlayerDataController.Instance.playerData.bikeList[currentBikeID]._speed.topSpeed;
            bikes[currentBikeID].bikePickValue = PlayerDataController.Instance.playerData.bikeList[currentBikeID]._pick;
            bikes[currentBikeID].actualTourque = PlayerDataController.Instance.playerData.bikeList[currentBikeID]._flipSpeed;
            // The maximum fuel and the current fuel both get the same value, so the bike starts
            // with a full tank.
            bikes[currentBikeID].maxFuelAmount = PlayerDataController.Instance.playerData.bikeList[currentBikeID]._fuel.fuelAmount;
            bikes[currentBikeID].fuelAmount = PlayerDataController.Instance.playerData.bikeList[currentBikeID]._fuel.fuelAmount;
        }


        void OnEnable()
        {
            if (instance == null)
            {
                instance = this;
            }
            else
            {
                Debug.LogError("BikeManager.OnEnable() instance already exists");
            }
        }

        void OnDisable()
        {
            if (instance == this)
            {
                instance = null;
            }
            else
            {
                Debug.LogError("BikeManager.OnDisable() instance is not this");
            }
        }
    }
}
