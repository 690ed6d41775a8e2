/*
 * Enabling this object writes IsRestoreMenu into UserPrefs.TransactionsRestored and saves at once,
 * and Event removes the object.
 */
using UnityEngine;


public class RestoreMenu : MonoBehaviour
{
    public bool IsRestoreMenu = true;
    private void OnEnable()
    {
        GameBase.UserPrefs.TransactionsRestored = IsRestoreMenu;
        GameBase.UserPrefs.Save();
    }

    public void Event()
    {
        Destroy(gameObject);
    }
}
