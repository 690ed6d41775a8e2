/*
 * Holds one character's price and index. isUnlocked re-reads the saved unlock flag at Index on
 * every access, so a purchase saved elsewhere shows up at once.
 */
using UnityEngine;
using GameBase;

public class CharacterSelectionMenuListener : MonoBehaviour
{

    public float Price;
    public int Index;
    public bool _isUnlocked;

    void Awake()
    {
        _isUnlocked = IsUnlocked();
    }

    public bool isUnlocked
    {
        get
        {
            _isUnlocked = IsUnlocked();
            return _isUnlocked;
        }
    }

    bool IsUnlocked()
    {
        return UserPrefs.charactersUnlockArray[Index];
    }

}
