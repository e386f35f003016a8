// Stand-in for the app store's billing service: every purchase answers unpaid unless a test asks otherwise; no price list.
using System;
using UnityEngine;

public static class AppStore
{
    static bool paid;

    static AppStore() { Host.Resetting += () => paid = false; }

    public static void AnswerPaidForTest() { paid = true; }

    public static void Purchase(string productId, Action<bool> onResult)
    {
        Debug.Log("AppStore: purchase of " + productId + " requested, answered " + (paid ? "paid" : "unpaid"));
        onResult(paid);
    }

    public static string GetPrice(string productId) { return null; }
}
