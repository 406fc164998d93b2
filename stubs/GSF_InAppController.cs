// Stand-in for the in-app purchase helper. It answers unpaid: it logs the refusal and sets nothing.
using UnityEngine;

public class GSF_InAppController
{
    public static readonly GSF_InAppController Instance = new GSF_InAppController();

    public void BuyInAppProduct(int product) => Debug.Log("Billing: product " + product + " not bought (unpaid)");
    public void RestorePurchases() => Debug.Log("Billing: nothing restored (unpaid)");
}
