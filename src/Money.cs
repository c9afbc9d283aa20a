/*
 * Keeps the player's balance in ObscuredPrefs under the key "Money". Reads go straight to storage
 * and return 0 when the key is absent. Each write saves the value and refreshes all MoneyLabel
 * objects in the scene.
 */
using UnityEngine;

using CodeStage.AntiCheat.Storage;
using CodeStage.AntiCheat.ObscuredTypes;


public class Money
{


    static ObscuredInt moneyValue = 0;

    public static ObscuredInt MoneyValue
    {
        get
        {
            if(ObscuredPrefs.HasKey("Money"))
            {
                return ObscuredPrefs.GetInt("Money");
            }
            else
            {
                return 0;
            }

        }

        set
        {
            moneyValue = value;
            ObscuredPrefs.SetInt("Money", moneyValue);

            MoneyLabel[] objects = GameObject.FindObjectsOfType<MoneyLabel>();

            foreach (MoneyLabel label in objects)
            {
                label.UpdateMoneyLabel();
            }
        }
    }


    public static bool CanBuyItem(int intePrice)
    {

		return true;
    }

    public static void SpendItem(int price)
    {
        // The price is added, so a negative price removes money; the clamp keeps the result at 0
        // or more, e.g. a balance of 50 and a price of -80 stores 0.
        ObscuredInt newValue = MoneyValue + price;

        MoneyValue = newValue;


         MoneyValue = Mathf.Clamp(newValue, 0, int.MaxValue);
    }
}
