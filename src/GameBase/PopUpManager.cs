/*
 * Keeps at most one state-driven popup. After each state change the old popup is destroyed, and if
 * the state name contains "Popup", a prefab of that name is loaded from GameBase/Popup.
 */
using UnityEngine;

namespace GameBase
{
	public class PopupManager : MonoBehaviour 
	{
		public static PopupManager instance;

		GameObject currentPopup;


		private void Awake()
		{
			instance = this;
			DontDestroyOnLoad(gameObject);
		}

		public void UpdatePopup()
		{
			DestroyCurrPopup();

            string popupName = GameManager.instance.CurrGameState.ToString();
			if (popupName.Contains("Popup"))
			{
				currentPopup = (GameObject)Instantiate(Resources.Load("GameBase/Popup/" + popupName));
			}

			if (currentPopup)
			{
				currentPopup.transform.SetParent(transform);
			}
		}
        public  GameObject SpawnPopup(GameState state)
        {
            Debug.Log("Test");
            // Not stored in currentPopup, so UpdatePopup never destroys it.
            return (GameObject)Instantiate(Resources.Load("GameBase/Popup/" + state.ToString()));
        }
		public void DestroyCurrPopup()
		{
			if (currentPopup)
			{
				Destroy(currentPopup);
			}
		}
	}
}
