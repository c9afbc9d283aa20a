/// <summary>
/// A SkillBase subtype adding no fields or methods.
/// </summary>
public class SkillSpeed : SkillBase
{
}
