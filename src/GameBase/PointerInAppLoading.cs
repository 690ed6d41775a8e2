using UnityEngine;

namespace GameBase
{
    //Script to handel pointer to show loading
    public class PointerInAppLoading : MonoBehaviour
    {

        // Start is called before the first frame update
        void Start()
        {
            Debug.Log("Pointer Loading Spawned");
            // If this object still exists after 4 s, it removes itself and opens the connection
            // error popup. Destroying it earlier cancels the pending call.
            Invoke("NoLoadDestroy", 4);
        }

        private void OnDestroy()
        {
            Debug.Log("Pointer Loading Destroyed");
        }


        void NoLoadDestroy()
        {
            Destroy(this.gameObject);
            PopupManager.instance.SpawnPopup(GameState.ConnectionErrorPopup);
        }
    }
}
