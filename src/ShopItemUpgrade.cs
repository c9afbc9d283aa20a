using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// One upgrade for the tanks named in RequairedTankId: what it changes and the value it puts in.
/// </summary>
[System.Serializable]
public class ShopItemUpgrade
{
    public enum UpgradeBehaviour
    {
        HEALTH,
        SPEED,
        CHANGEWEAPON,
        CHANGEAUTOWEAPON,
        REPLACEFIRECOUNT,
        CHANGEMINEWEAPONFIRECOUNT,
        UNHIDEOBJECTBYNAME
    }

    // Which auto-cannons a CHANGEAUTOWEAPON upgrade re-arms; NONE re-arms them all.
    public enum UpgradeBehaviourTarget
    {
        NONE,
        BOUNCETURRETS,
        HOMINGMISSILE
    }

    public string Id;
    public string[] RequairedTankId;
    public UpgradeBehaviour Behaviour;
    public UpgradeBehaviourTarget BehaviourTarget;
    public GameObject RefabToReplace;
    public ObscuredInt IntToReplace;
    public ObscuredString StringToReplace;

    /// <summary>
    /// The item is owned when the player's saved state holds its Id plus suffix.
    /// </summary>
    public bool HaveThisItem(string suffix)
    {
        return PlayerPrefs.HasKey(Id + suffix);
    }
}
