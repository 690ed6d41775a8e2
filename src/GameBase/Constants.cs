/*
 * Holds shared settings for the game. These are build flags, the bundle identifier, store and
 * rating links built from that identifier, scene names, level counts and in-app product
 * identifiers. A few links are properties rather than constants because they depend on the company
 * name read from the application at run time. Other scripts read these values: SceneHandler uses
 * the scene names, LevelCompletePopup uses levelsPerEpisode, and the menus and popups use the
 * links.
 */
using UnityEngine;

namespace GameBase
{
    //Constant Values in the Game
    public class Constants
    {
        public const bool isNotMarketReady = false;

        public const bool isAmazonBuild = false;

        public const string BUNDLE_ID = "com.example.bikeflip.tophero";


        /// <summary>
        /// Checks Application.companyName on every read and chooses one of two pages by whether it
        /// contains a particular studio name, so the result follows the player settings of the
        /// build.
        /// </summary>
        public static string FACEBOOK_LINK
        {
            get
            {
                if (Application.companyName.Contains("Example Studio"))
                {
                    return "https://www.facebook.com/ExampleStudio/";
                }
                else
                {
                    return "https://www.facebook.com/ExampleGames/";
                }
            }
        }

        public static string TWITTER_LINK
        {
            get
            {
                if (Application.companyName.Contains("Example Studio"))
                {
                    return "https://twitter.com/ExampleStudio";
                }
                else
                {
                    return "https://twitter.com/ExampleGames";
                }
            }
        }

        /// <summary>
        /// Uses the same company-name test as the social links, so one build points every link at
        /// the same studio's pages.
        /// </summary>
        public static string PRIVACY_POLICY_LINK
        {
            get
            {
                if (Application.companyName.Contains("Example Studio"))
                {
                    return "http://www.studio.example/privacy";
                }
                else
                {
                    return "https://docs.google.com/document/d/YOUR_DOCUMENT_ID/pub";
                }
            }
        }


        /// <summary>
        /// Is not a stored constant; it returns whatever product name the build was made with.
        /// </summary>
        public static string GAME_NAME
        {
            get
            {
                return Application.productName;
            }
        }



        public const string receiptVerifySandboxURL = ("http://203.0.113.10/inapp/receipt/Verification");//android & ios;

        /// <summary>
        /// These rate links are compile-time constants, because concatenating two const strings is
        /// itself constant, so changing BUNDLE_ID updates the Android and Amazon links too.
        /// </summary>
        public const string AMAZON_RATEUS_LINK = "amzn://apps/android?p=" + BUNDLE_ID;
        public const string ANDROID_RATEUS_LINK = "market://details?id=" + BUNDLE_ID;
        public const string IOS7_RATEUS_LINK = "itms-apps://itunes.apple.com/app/idYOUR_APP_ID?at=YOUR_AFFILIATE_TOKEN";


        /// <summary>
        /// SceneHandler loads the scene named by sceneMainMenu first and sceneGamePlay second, so
        /// these strings must match scene names included in the build.
        /// </summary>
        public const string sceneMainMenu = "Plugins";
        public const string sceneGamePlay = "GamePlay";

        /// <summary>
        /// Is the last level number in each episode; LevelCompletePopup uses it to cap the unlocked
        /// level and to decide when Continue moves on to the next episode.
        /// </summary>
        public const int levelsPerEpisode = 30;

        public const string INAPP_CURRENCY = "USD";
        //////////////////////////////////////// Android Key
        public const string INAPP_KEY = "YOUR_GOOGLE_PLAY_LICENSE_KEY";

        /// <summary>
        /// Is the store product identifier for removing ads; it must match the product registered
        /// with the store.
        /// </summary>
        public const string InApp_RemoveAds = "com.example.bikeflip.tophero.noads";
        public const string test_InApp = "com.test";
    }
}
