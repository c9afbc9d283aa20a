using UnityEngine;

/// <summary>
/// The player's free skill points, stored so that a point won lasts.
/// </summary>
public class SkillSystemPointsCollector : MonoBehaviour
{
    public int SkillPoints
    {
        get
        {
            return PlayerPrefs.GetInt("SkillPoints", 0);
        }

        set
        {
            PlayerPrefs.SetInt("SkillPoints", value);
            PlayerPrefs.Save();
        }
    }
}
