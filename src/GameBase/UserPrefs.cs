/*
 * Keeps two kinds of static data. Tuning numbers are set by their initializers and are never read
 * or written by Load and Save. Saved progress is read by Load key by key, with a default for any
 * missing key, and Save writes all of it back before flushing. Callers change the fields directly
 * and then call Save; a change made without Save is lost when the app exits, and the next Load
 * overwrites any unsaved field.
 */
using UnityEngine;

namespace GameBase
{
    /// <summary>
    /// Saved settings and progress, kept in PlayerPrefs under the member names. The static
    /// constructor loads them before first use, since some readers run before CoinsManager.OnEnable
    /// calls Load. Arrays are saved as comma-joined strings.
    /// </summary>
    public static class UserPrefs
    {
        #region Game Numbers
        /// <summary>
        /// Not persisted, so a value changed at run time goes back to its initializer on the next
        /// launch.
        /// </summary>
        public static int CoinsPerFlip = 10;
        // Metres of a run's distance per coin paid at its end.
        public static int CoinsPerDistanceFactor = 10;
        // Offline coins per hour away, by offline level.
        public static int[] OfflineCoinsArray = { 50, 100, 150, 200 };
        /// <summary>
        /// Index into OfflineCoinsArray, so 0 to 3 for its four entries; level 2 gives 150 coins
        /// per hour.
        /// </summary>
        public static int OfflineCoinsLevel = 0;
        // A level popup from this level on brings the rating popup first.
        const int RateUsStartLevel = 4;
        #endregion

        #region Saved
        public static float soundVolume, musicVolume;
        public static int totalCoins, BestDistance, CurrentBikeIndex, CurrentCharacterIndex, PreviousPatches, TOTALFLIPS, TimesPlayed;
        /// <summary>
        /// currentLevelForRateUs starts at RateUsStartLevel, 4, when nothing is saved yet.
        /// </summary>
        public static int currentEpisode, currentLevel, currentLevelForRateUs;
        public static bool IsTutorial1, IsTutorial2, TransactionsRestored, hasRated, isIgnoreAds;
        // Per episode, the highest unlocked level number.
        public static int[] levelUnlockArray;
        /// <summary>
        /// Entry i true means item i is unlocked; the defaults in Load unlock only the first of 3
        /// episodes, 6 vehicles and 6 characters.
        /// </summary>
        public static bool[] episodeUnlockArray, vehiclesUnlockArray, charactersUnlockArray;
        public static string lastOpenedAppTime;
        #endregion

        /// <summary>
        /// If a saved array string fails to parse, this throws, and the runtime then reports
        /// TypeInitializationException on every later use of UserPrefs for the rest of the run.
        /// </summary>
        static UserPrefs()
        {
            Load();
        }

        public static void Load()
        {
            soundVolume = PlayerPrefs.GetFloat("soundVolume", 1f);
            musicVolume = PlayerPrefs.GetFloat("musicVolume", 1f);
            totalCoins = PlayerPrefs.GetInt("totalCoins", 0);
            BestDistance = PlayerPrefs.GetInt("BestDistance", 0);
            CurrentBikeIndex = PlayerPrefs.GetInt("CurrentBikeIndex", 0);
            CurrentCharacterIndex = PlayerPrefs.GetInt("CurrentCharacterIndex", 0);
            PreviousPatches = PlayerPrefs.GetInt("PreviousPatches", 0);
            TOTALFLIPS = PlayerPrefs.GetInt("TOTALFLIPS", 0);
            TimesPlayed = PlayerPrefs.GetInt("TimesPlayed", 0);
            currentEpisode = PlayerPrefs.GetInt("currentEpisode", 1);
            currentLevel = PlayerPrefs.GetInt("currentLevel", 1);
            currentLevelForRateUs = PlayerPrefs.GetInt("currentLevelForRateUs", RateUsStartLevel);
            IsTutorial1 = PlayerPrefs.GetInt("IsTutorial1", 0) == 1;
            IsTutorial2 = PlayerPrefs.GetInt("IsTutorial2", 0) == 1;
            TransactionsRestored = PlayerPrefs.GetInt("TransactionsRestored", 0) == 1;
            hasRated = PlayerPrefs.GetInt("hasRated", 0) == 1;
            isIgnoreAds = PlayerPrefs.GetInt("isIgnoreAds", 0) == 1;
            // Each comma-separated part goes through int.Parse; the default "1,1,1" gives level 1
            // unlocked in each of three episodes.
            levelUnlockArray = System.Array.ConvertAll(PlayerPrefs.GetString("levelUnlockArray", "1,1,1").Split(','), int.Parse);
            episodeUnlockArray = LoadBools("episodeUnlockArray", "True,False,False");
            vehiclesUnlockArray = LoadBools("vehiclesUnlockArray", "True,False,False,False,False,False");
            charactersUnlockArray = LoadBools("charactersUnlockArray", "True,False,False,False,False,False");
            lastOpenedAppTime = PlayerPrefs.GetString("lastOpenedAppTime", "");
        }

        public static void Save()
        {
            PlayerPrefs.SetFloat("soundVolume", soundVolume);
            PlayerPrefs.SetFloat("musicVolume", musicVolume);
            PlayerPrefs.SetInt("totalCoins", totalCoins);
            PlayerPrefs.SetInt("BestDistance", BestDistance);
            PlayerPrefs.SetInt("CurrentBikeIndex", CurrentBikeIndex);
            PlayerPrefs.SetInt("CurrentCharacterIndex", CurrentCharacterIndex);
            PlayerPrefs.SetInt("PreviousPatches", PreviousPatches);
            PlayerPrefs.SetInt("TOTALFLIPS", TOTALFLIPS);
            PlayerPrefs.SetInt("TimesPlayed", TimesPlayed);
            PlayerPrefs.SetInt("currentEpisode", currentEpisode);
            PlayerPrefs.SetInt("currentLevel", currentLevel);
            PlayerPrefs.SetInt("currentLevelForRateUs", currentLevelForRateUs);
            PlayerPrefs.SetInt("IsTutorial1", IsTutorial1 ? 1 : 0);
            PlayerPrefs.SetInt("IsTutorial2", IsTutorial2 ? 1 : 0);
            PlayerPrefs.SetInt("TransactionsRestored", TransactionsRestored ? 1 : 0);
            PlayerPrefs.SetInt("hasRated", hasRated ? 1 : 0);
            PlayerPrefs.SetInt("isIgnoreAds", isIgnoreAds ? 1 : 0);
            // string.Join on a bool array writes True and False, the forms that bool.Parse in
            // LoadBools reads back; int arrays round-trip through int.Parse the same way.
            PlayerPrefs.SetString("levelUnlockArray", string.Join(",", levelUnlockArray));
            PlayerPrefs.SetString("episodeUnlockArray", string.Join(",", episodeUnlockArray));
            PlayerPrefs.SetString("vehiclesUnlockArray", string.Join(",", vehiclesUnlockArray));
            PlayerPrefs.SetString("charactersUnlockArray", string.Join(",", charactersUnlockArray));
            PlayerPrefs.SetString("lastOpenedAppTime", lastOpenedAppTime);
            // Writes the set values to disk now rather than waiting for a normal quit, so progress
            // survives a crash.
            PlayerPrefs.Save();
        }

        /// <summary>
        /// The array length is the count of comma-separated parts in the stored string, so once an
        /// array is saved it keeps that length even if the default string in Load gains entries.
        /// </summary>
        static bool[] LoadBools(string key, string defaultValue)
        {
            return System.Array.ConvertAll(PlayerPrefs.GetString(key, defaultValue).Split(','), bool.Parse);
        }
    }
}
