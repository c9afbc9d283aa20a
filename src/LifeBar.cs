using UnityEngine;

/// <summary>
/// The row of life marks on the battle screen.
/// </summary>
public class LifeBar : MonoBehaviour
{
    public GameObject[] lifeMarks;

    public void ResetLives()
    {
        foreach (GameObject mark in lifeMarks)
        {
            mark.SetActive(true);
        }
    }
}
