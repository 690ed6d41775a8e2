/*
 * In LateUpdate, after the bike has moved in Update, sets the camera to the target's position plus
 * activeState.pivotPosition, with no smoothing and no change of rotation. setBikeReferences
 * supplies the target; until it is called, the camera stays where it is.
 */
using FlippyBike;
using UnityEngine;

namespace TPC.CameraScripts
{
    [System.Serializable]
    public class CameraState
    {
        public Vector3 pivotPosition;
    }

    /// <summary>
    /// Follows the bike at the active state's pivot offset.
    /// </summary>
    public class CameraManager : MonoBehaviour
    {
        public static CameraManager singleton;
        public PlayerMove player;
        public Transform target;
        public CameraState activeState = new CameraState();

        void Awake()
        {
            singleton = this;
        }

        public void setBikeReferences(PlayerMove bike, GameObject rider)
        {
            player = bike;
            target = bike.transform;
        }

        void LateUpdate()
        {
            if (target)
            {
                transform.position = target.position + activeState.pivotPosition;
            }
        }
    }
}
