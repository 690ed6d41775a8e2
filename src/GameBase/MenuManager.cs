/*
 * Shows full-screen menus for states whose name contains "Menu" by loading a prefab named after
 * the state. It also walks a configured, ordered list of menu states forward and back. GameManager
 * calls UpdateDisplayMenu after every state change, and the ordered-menu methods call GameManager
 * in turn.
 */
using UnityEngine;
namespace GameBase{
public class MenuManager : MonoBehaviour
{
        public static MenuManager instance;
        [SerializeField]
        GameState[] allOrderedMenus;
        GameObject currentMenuObj;
        /// <summary>
        /// Start resets this as well.
        /// </summary>
        private int currentMenuIndex = -1; // -1 mean no ordered menu

        private void Awake()
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }

        // Use this for initialization
        void Start()
        {
            currentMenuIndex = -1;
        }
        public bool SwitchToOrderedMenu(GameState newMenuState)
        {
            // A state that is not in the list changes nothing and returns false.
            for (int i = 0; i < allOrderedMenus.Length; i++)
            {
                if (allOrderedMenus[i] == newMenuState)
                {
                    currentMenuIndex = i;
                    GameManager.instance.ChangeGameState(allOrderedMenus[currentMenuIndex]); // change GM game state
                    return true;
                }
            }
            return false;
        }

        public void SwitchNextMenu()
        {
            currentMenuIndex++;
            // Clamped at the last entry, so calling past the end shows it again.
            currentMenuIndex = Mathf.Min(currentMenuIndex, allOrderedMenus.Length - 1);
            GameManager.instance.ChangeGameState(allOrderedMenus[currentMenuIndex]);
        }

        public void SwitchPrevMenu()
        {
            currentMenuIndex--;
            // Moving back from the first menu asks the application to quit; the index is then
            // clamped to 0.
            if(currentMenuIndex < 0)
            {
                Application.Quit();
            }
            currentMenuIndex = Mathf.Max(currentMenuIndex, 0);
            GameManager.instance.ChangeGameState(allOrderedMenus[currentMenuIndex]);
        }

        public void UpdateDisplayMenu()
        {
            string menuName = GameManager.instance.CurrGameState.ToString();
            // Popups and other non-menu states, except GamePlay, leave the current menu in place
            // underneath.
            if (menuName.Contains("Menu"))
            {
                DestroyCurrMenu();

                try
                {
                    // The prefab path is the state name under GameBase/Menus. A load or cast
                    // failure is swallowed, and no new menu appears.
                    currentMenuObj = (GameObject)Instantiate(Resources.Load("GameBase/Menus/" + menuName));
                }
                catch (System.Exception) { }
            }
            else if (GameManager.instance.CurrGameState == GameState.GamePlay)
            {
                DestroyCurrMenu();
            }
            if (currentMenuObj)
            {
                currentMenuObj.transform.SetParent(transform);
          
            }

        }

        public void DestroyCurrMenu()
        {
            if (currentMenuObj)
            {
                Destroy(currentMenuObj);
            }
        }
        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // Back works only from a menu strictly between the first and last entries, and
                // only while the game state still equals that menu, so the key is ignored while a
                // popup is showing.
                if (currentMenuIndex > 0 &&
                    currentMenuIndex < allOrderedMenus.Length - 1 &&
                    GameManager.instance.CurrGameState == allOrderedMenus[currentMenuIndex])
                {
                    SwitchPrevMenu();
                }
            }
        }
    }
}
