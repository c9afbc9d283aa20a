using UnityEngine;

/// <summary>
/// The store pages: the game's rating page and its full version.
/// </summary>
public class RatingPage : MonoBehaviour
{
    public string ratingUrl;
    public string fullVersionUrl;

    public void OpenRatingPage()
    {
        Application.OpenURL(ratingUrl);
    }

    public void OpenFullVersion()
    {
        Application.OpenURL(fullVersionUrl);
    }
}
