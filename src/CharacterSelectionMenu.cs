/*
 * Drives the character-selection screen. Each page change of the scroll snap refreshes the button:
 * it shows "Select" for an unlocked character or the price for a locked one. It also shows the
 * lock and coin icons for locked characters and sets whether the button can be pressed. Pressing
 * the button either selects the character, or buys it and then selects it. The gameplay HUD stays
 * hidden from Start until this menu is destroyed.
 */
using GameBase;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class CharacterSelectionMenu : MonoBehaviour
{
    public Text ButtonText;
    public Button EventButton;
    public Image CoinImage;
    public GameObject LockedSprite;

    public CharacterSelectionMenuListener[] Characters;

    public HorizontalScrollSnap scrollSnap;

    public int currentCharacterIndex;
    void Awake()
    {
        // Assigned in Awake so the canvas already has its camera before Start sets its plane
        // distance.
        GetComponent<Canvas>().worldCamera = Camera.main;
    }

    // Use this for initialization
    void Start()
    {
        scrollSnap.OnSelectionPageChangedEvent.AddListener(SelectionChanged);
        // Runs the refresh once by hand, because the listener only fires on later page changes.
        SelectionChanged(0);
        GetComponent<Canvas>().planeDistance = 1;
        GamePlayManager.instance.DisableHUD();
    }

    public bool CanBuy()
    {
        return UserPrefs.totalCoins >= Characters[currentCharacterIndex].Price;
    }

    public void Back_Btn()
    {
        AnalyticsManager.instance.LogDesignEvent("CharacterMenu:MainMenu");
        GameManager.instance.ChangeSoundState(SoundState.ButtonClickSound);
        GameManager.instance.ChangeGameState(GameState.MainMenu);
    }

    void OnDestroy()
    {
        GamePlayManager.instance.EnableHUD();
    }

    void SelectionChanged(int i)
    {
        // The index comes from the scroll snap's current page, not from the argument, so any
        // caller gets the page on screen.
        currentCharacterIndex = scrollSnap._currentPage;
        bool isUnlocked = Characters[currentCharacterIndex].isUnlocked;
        ButtonText.text = isUnlocked ? "Select" : Characters[currentCharacterIndex].Price.ToString();
        if (LockedSprite)
        {
            LockedSprite.SetActive(!isUnlocked);
        }
        CoinImage.gameObject.SetActive(!isUnlocked);

        // A locked character disables the button when coins fall short. An unlocked one enables it.
        if (EventButton)
        {
            // For example, a locked character priced 500 with 300 coins shows "500" and cannot be
            // pressed; with 600 coins it can.
            EventButton.interactable = isUnlocked || CanBuy();

        }
    }
    public void ButtonEvent()
    {
        if (Characters[currentCharacterIndex].isUnlocked)
        {
            // Saves the listener's own Index, which is the value the rest of the game reads,
            // rather than the page position.
            UserPrefs.CurrentCharacterIndex = Characters[currentCharacterIndex].Index;
            FlippyBike.BikeManager.instance.AssignTextureToPlayer();
            UserPrefs.Save();
        }
        else if (UserPrefs.totalCoins >= Characters[currentCharacterIndex].Price)
        {
            // The price is a float and is truncated to an int before the coins are deducted.
            CoinsManager.instance.DeductCoins((int)Characters[currentCharacterIndex].Price);
            UserPrefs.charactersUnlockArray[currentCharacterIndex] = true;
            UserPrefs.Save();
            // Refreshes the button, which now shows "Select", and re-enters ButtonEvent. That call
            // re-reads the unlock flag through the listener.
            SelectionChanged(currentCharacterIndex);
            ButtonEvent();
        }
    }
}
