/// <summary>
/// A SkillBase subtype without members of its own.
/// </summary>
public class SkillCriticalDamage : SkillBase
{
}
