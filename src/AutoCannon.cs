using UnityEngine;

/// <summary>
/// A turret on the tank that the shop's upgrades re-arm.
/// </summary>
public class AutoCannon : MonoBehaviour
{
    public enum BulletType
    {
        BouncingRocket,
        HomingMissile
    }

    public BulletType bulletType;
    public GameObject bulletPrefab;
    public int fireCount = 1;
}
