/*
 * Holds one carousel bike's price, indices and milestone text. Its lock state is reread from the
 * saved unlock array by Index on every isUnlocked access. CheckSelected pushes the panel back 150
 * units in z unless its Index is the selected one.
 */
using UnityEngine;
using System;
using GameBase;
using UnityEngine.UI;

public class VehicleSelectionMenuListener : MonoBehaviour
{


    public float Price;
    public int Index, CorrespondingDriverIndex;

    public string MilestoneText;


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

    public void CheckSelected(int selectedIndex)
    {


        float z = (Index == selectedIndex ? 0 : 150);
        var v = transform.localPosition;

        transform.localPosition = new Vector3(v.x, v.y, z);

    }

    bool IsUnlocked()
    {
        return UserPrefs.vehiclesUnlockArray[Index];
    }
}
