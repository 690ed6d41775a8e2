// Stand-in for the in-app store: answers each purchase on the next frame, unpaid unless a test sets PayForTests.
using UnityEngine;

public class StoreManager : SingeltonBase<StoreManager>
{
    public static bool PayForTests;
    string pending;

    public void PurchasePackage(string package)
    {
        pending = package;
    }

    void Update()
    {
        if (pending == null)
        {
            return;
        }
        string package = pending;
        pending = null;
        Debug.Log("Store: purchase " + package + " -> " + (PayForTests ? "paid" : "unpaid"));
        GameBase.GameManager.instance.PurchaseProductResult(package, PayForTests, PayForTests ? "receipt" : "", PayForTests ? "signature" : "");
    }
}
