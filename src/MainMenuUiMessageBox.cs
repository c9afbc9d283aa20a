using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The main menu's message box: a title and a text over a CanvasGroup that is hidden until shown.
/// </summary>
public class MainMenuUiMessageBox : MonoBehaviour
{
    public CanvasGroup canvasGroup;
    public Text title;
    public Text message;

    public void ShowMessageBox(string titleText, string messageText, MainMenuUiMessageBoxType type)
    {
        title.text = titleText;
        message.text = messageText;
        canvasGroup.alpha = 1;
        canvasGroup.blocksRaycasts = true;
    }
}
