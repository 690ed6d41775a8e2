using UnityEngine;

namespace FlippyBike
{
    // The rider's animation; PlayerMove disables it when the ragdoll takes over.
    public class BikeAnimation : MonoBehaviour
    {
    }
}
