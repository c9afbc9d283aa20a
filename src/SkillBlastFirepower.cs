/// <summary>
/// A SkillBase subtype whose level and table all come from SkillBase.
/// </summary>
public class SkillBlastFirepower : SkillBase
{
}
