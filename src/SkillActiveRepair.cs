/// <summary>
/// A SkillBase subtype with no members; only its type distinguishes it.
/// </summary>
public class SkillActiveRepair : SkillBase
{
}
