/*
 * Shows the stored balance followed by "$" in a UI Text, refreshed on Start, on each enable, and
 * whenever Money.MoneyValue is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoneyLabel : MonoBehaviour {

	public Text moneyLText;

	// Use this for initialization
	void Start ()
    {
        UpdateMoneyLabel();
	}

    void OnEnable()
    {
        UpdateMoneyLabel();
    }

    public void UpdateMoneyLabel()
    {
        moneyLText.text = Money.MoneyValue.ToString() + "$";
    }

    [ContextMenu("Clear Money")]
    public void ClearMoney()
    {
        Money.MoneyValue = 0;
    }
}
