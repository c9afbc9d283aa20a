/// <summary>
/// Active protection: AmmoByLevel holds its ammo at each level, from level 0.
/// </summary>
public class SkillActiveProtection : SkillBase
{
    public int[] AmmoByLevel;

    public int GetAmmoCountByLevel(int level)
    {
        return AmmoByLevel[level];
    }
}
