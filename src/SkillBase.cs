using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// A skill the player levels up. The level is stored under the skill's id; ProcentByLevel holds the
/// share the skill gives at each level, from level 0.
/// </summary>
public class SkillBase : MonoBehaviour
{
    public string Id;
    public float[] ProcentByLevel;

    public ObscuredInt Level
    {
        get
        {
            return PlayerPrefs.GetInt(Id, 0);
        }
    }

    public float GetProcentByLevel(int level)
    {
        return ProcentByLevel[level];
    }
}
