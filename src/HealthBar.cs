using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The bar over another player's tank in a match, with the player's name.
/// </summary>
public class HealthBar : MonoBehaviour
{
    public CanvasGroup canvasGroup;
    public Text playerName;

    public void SetPlayerName(string name)
    {
        playerName.text = name;
    }
}
