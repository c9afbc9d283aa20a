/// <summary>
/// A SkillBase subtype; its level and shares are SkillBase's.
/// </summary>
public class SkillReloadSpeed : SkillBase
{
}
