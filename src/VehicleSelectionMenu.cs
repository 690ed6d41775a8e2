/*
 * Runs the bike selection screen on top of a SnapScrolling carousel. Awake builds the carousel and
 * collects each panel's VehicleSelectionMenuListener. Each scroll change then refreshes the
 * labels, lock icon, counter and action button for the centered panel. ButtonEvent equips an
 * unlocked bike, or buys a locked one with coins and then equips it. The gameplay HUD is hidden in
 * Start and shown again in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using GameBase;


/// <summary>
/// VehicleSelectionMenu script handles the UI for the VehicleSelectionMenu object.
/// It controls a picker and associated UI buttons and text elements.
/// </summary>
public class VehicleSelectionMenu : MonoBehaviour
{
    public Sprite Select, Buy, P_Select, P_Buy, Disabled;



    public Text ButtonText;
    public Text MilestoneText;
    public GameObject LockedSprite;
    public Button EventButton;
    public Text SelecText;
    public Text PriceText;
    public Image CoinImage;


    public VehicleSelectionMenuListener[] Bikes;
    public SnapScrolling scrollSnap;
    public ScrollRect scrollView;
    public int currentBikeIndex;

    public Text Indexer;

    void Awake()
    {
        GetComponent<Canvas>().worldCamera = Camera.main;
        // The carousel must be built before its panels are read below.
        scrollSnap.InitCarousel();
        // Bikes follows panel order, which currentBikeIndex relies on since it comes straight from
        // the carousel's selection.
        Bikes = new VehicleSelectionMenuListener[scrollSnap.instPans.Length];

        for (int i = 0; i < scrollSnap.instPans.Length; i++)
        {
            Bikes[i] = scrollSnap.instPans[i].GetComponent<VehicleSelectionMenuListener>();
        }

    }

    void OnEnable()
    {

    }
    void OnDisable()
    {

    }

    void Start()
    {
        scrollView.onValueChanged.AddListener(SelectionChanged);

        // Called once directly so the UI matches the initial selection before any scroll event.
        SelectionChanged(Vector2.zero);
        this.GetComponent<Canvas>().planeDistance = 1;

        GamePlayManager.instance.DisableHUD();

        Indexer.text = "1/" + Bikes.Length.ToString();

    }

    void OnDestroy()
    {
        GamePlayManager.instance.EnableHUD();
    }


    public void Back_Btn()
    {

        AnalyticsManager.instance.LogDesignEvent("VehicleMenu:MainMenu");

        GameManager.instance.ChangeSoundState(SoundState.ButtonClickSound);
        GameManager.instance.ChangeGameState(GameState.MainMenu);

    }

    void SelectionChanged(Vector2 v)
    {
        // Selecteditem is the panel nearest the content, as found in the carousel's last physics
        // step.
        currentBikeIndex = scrollSnap.Selecteditem;

        var unlocked = Bikes[currentBikeIndex].isUnlocked;
        var text = unlocked ? "Select" : Bikes[currentBikeIndex].Price.ToString();
        SelecText.text = text;
        PriceText.text = text;


        for (int i = 0; i < Bikes.Length; i++)
        {
            Bikes[i].CheckSelected(currentBikeIndex);
        }

        SelecText.gameObject.SetActive(Bikes[currentBikeIndex].isUnlocked);
        PriceText.gameObject.SetActive(!Bikes[currentBikeIndex].isUnlocked);

        if (LockedSprite)
        {
            LockedSprite.SetActive(!unlocked);
        }

        CoinImage.gameObject.SetActive(!unlocked);

        Indexer.text = (currentBikeIndex + 1).ToString() + "/" + Bikes.Length;

        var mText = Bikes[currentBikeIndex].MilestoneText;

        // An empty milestone text leaves the previous message on screen.
        if (mText != string.Empty)
        {
            MilestoneText.text = mText;
        }

        // Enabled when the shown bike is unlocked but not equipped, or locked and affordable. With
        // 500 coins, a locked bike priced 300 enables the button and one priced 800 disables it.
        EventButton.interactable = ((currentBikeIndex != UserPrefs.CurrentBikeIndex) && IsCurrentUnlocked() || (CanBuy() && !IsCurrentUnlocked()));



        if (unlocked)
        {
            // Unlocked bikes always show this message, replacing any milestone text set above.
            MilestoneText.text = "Bike Unlocked!";
            EventButton.image.sprite = Select;
            SpriteState states = new SpriteState();
            states.disabledSprite = Disabled;
            states.pressedSprite = P_Select;
            EventButton.spriteState = states;
        }
        else
        {
            EventButton.image.sprite = Buy;
            SpriteState states = new SpriteState();
            states.disabledSprite = Disabled;
            states.pressedSprite = P_Buy;
            EventButton.spriteState = states;
        }




    }









    public bool CanBuy()
    {
        return UserPrefs.totalCoins >= Bikes[currentBikeIndex].Price;
    }

    public bool IsCurrentUnlocked()
    {
        return Bikes[currentBikeIndex].isUnlocked;
    }

    public void ButtonEvent()
    {
        if (Bikes[currentBikeIndex].isUnlocked)
        {
            // The listener's own Index and driver index are stored, not the panel position.
            UserPrefs.CurrentBikeIndex = Bikes[currentBikeIndex].Index;
            UserPrefs.CurrentCharacterIndex = Bikes[currentBikeIndex].CorrespondingDriverIndex;

            // The bike texture is applied before the selection is saved.
            FlippyBike.BikeManager.instance.AssignTexture();

            // set and save equipped bike
            UserPrefs.Save();


            AnalyticsManager.instance.LogDesignEvent("VehicleMenu:Select:Bike" + (UserPrefs.CurrentBikeIndex + 1).ToString());
        }
        else
        {

            // The coin check repeats here because ButtonEvent can be called without the button's
            // enabled state being current.
            if (CoinsManager.instance.TotalCoins >= Bikes[currentBikeIndex].Price)
            {
                //deduct coins
                CoinsManager.instance.DeductCoins((int)Bikes[currentBikeIndex].Price);

                //play purchase sound
                SoundManager.instance.PlayPurchaseBikeSound();

                // The unlock flag is stored by panel position, while the listener reads it by its
                // Index.
                UserPrefs.vehiclesUnlockArray[currentBikeIndex] = true;
                UserPrefs.Save();
                AnalyticsManager.instance.LogDesignEvent("VehicleMenu:Unlock:Bike" + (currentBikeIndex + 1).ToString());
                // Refreshing first makes isUnlocked true, so the following call takes the equip
                // branch and does not recurse again.
                SelectionChanged(Vector2.zero);
                ButtonEvent();
            }
            else
            {
                AnalyticsManager.instance.LogDesignEvent("VehicleMenu:OutofCoins:Bike" + (currentBikeIndex + 1).ToString());
            }
        }




    }
}
