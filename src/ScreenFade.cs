using UnityEngine;
using System.Collections;

/// <summary>
/// The full-screen fade. FadeOut brings the scene in from black.
/// </summary>
public class ScreenFade : MonoBehaviour
{
    public CanvasGroup canvasGroup;

    /// <summary>
    /// Fades the CanvasGroup from 1 to 0 over the given time. A scene without a fade is left as it is.
    /// </summary>
    public static void FadeOut(float time)
    {
        ScreenFade fade = FindObjectOfType<ScreenFade>();
        if (fade != null)
        {
            fade.StartCoroutine(fade.Fading(time));
        }
    }

    IEnumerator Fading(float time)
    {
        for (float passed = 0; passed < time; passed += Time.deltaTime)
        {
            canvasGroup.alpha = 1 - passed / time;
            yield return null;
        }

        canvasGroup.alpha = 0;
    }
}
