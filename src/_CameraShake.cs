using UnityEngine;
using System.Collections;

/// <summary>
/// Shakes the camera it sits on and puts it back.
/// </summary>
public class _CameraShake : MonoBehaviour
{
    /// <summary>
    /// Each shake moves the camera by amount times distance one way and then the other, for 1/speed
    /// seconds each.
    /// </summary>
    public void DoShake(int shakes, Vector3 amount, Vector3 rotationAmount, float distance, float speed, float decay, float multiplier, bool ignoreTimeScale)
    {
        StartCoroutine(Shake(shakes, amount * distance, 1 / speed));
    }

    IEnumerator Shake(int shakes, Vector3 offset, float step)
    {
        Vector3 start = transform.position;

        for (int i = 0; i < shakes; i++)
        {
            transform.position = start + offset;
            yield return new WaitForSeconds(step);
            transform.position = start - offset;
            yield return new WaitForSeconds(step);
        }

        transform.position = start;
    }
}
