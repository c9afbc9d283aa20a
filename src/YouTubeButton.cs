/*
 * Opens one of two configurable links on click, picking the first only when the system language is
 * Russian.
 */
using UnityEngine;

public class YouTubeButton : MonoBehaviour
{
    public string RuVersion = "https://www.youtube.com/user/examplestudio?sub_confirmation=1";
    public string EngVersion = "https://www.youtube.com/user/examplestudioeng?sub_confirmation=1";

    public void OnButtonClck()
    {
        Application.OpenURL(Application.systemLanguage == SystemLanguage.Russian? RuVersion : EngVersion);
    }
}
