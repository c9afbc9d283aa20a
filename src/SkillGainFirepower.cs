/// <summary>
/// A SkillBase subtype that only gives the skill its own type.
/// </summary>
public class SkillGainFirepower : SkillBase
{
}
