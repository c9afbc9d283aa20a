/// <summary>
/// A SkillBase subtype adding nothing beyond its own type.
/// </summary>
public class SkillArmor : SkillBase
{
}
