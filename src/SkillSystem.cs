using UnityEngine;

/// <summary>
/// The game's skills, as the scene holds them.
/// </summary>
public static class SkillSystem
{
    /// <summary>
    /// The skill with that id; null where there is none.
    /// </summary>
    public static SkillBase Skill(string id)
    {
        foreach (SkillBase skill in Object.FindObjectsOfType<SkillBase>())
        {
            if (skill.Id == id)
            {
                return skill;
            }
        }

        return null;
    }
}
