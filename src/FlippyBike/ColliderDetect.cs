/*
 * Kills the linked bike when this trigger hits an object tagged Ground or Jump; a bike that is
 * already dead is left alone.
 */
using UnityEngine;
namespace FlippyBike
{
    public class ColliderDetect : MonoBehaviour
    {
        public PlayerMove playerMove;
        void OnTriggerEnter(Collider col)
        {
            if (col.gameObject.CompareTag("Ground") || col.gameObject.CompareTag("Jump"))
            {
                if (!playerMove.isDead)
                {
                    playerMove.OnDeath();
                }
            }
        }
    }
}
