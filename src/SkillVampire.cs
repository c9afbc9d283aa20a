/// <summary>
/// A SkillBase subtype with nothing of its own beyond the type.
/// </summary>
public class SkillVampire : SkillBase
{
}
