using UnityEngine;

/// <summary>
/// The player's stored counts, such as kills and deaths.
/// </summary>
public class PlayerInfo : MonoBehaviour
{
    public static PlayerInfo instance;

    void Awake()
    {
        instance = this;
    }

    public void IncrementAndSave(string key, int amount, bool save)
    {
        PlayerPrefs.SetInt(key, PlayerPrefs.GetInt(key, 0) + amount);

        if (save)
        {
            PlayerPrefs.Save();
        }
    }
}
