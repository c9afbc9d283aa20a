using UnityEngine;

/// <summary>
/// The tank's main gun. It fires once reloaded; each shot makes fireCount projectiles at the cannon,
/// facing as it faces. The tank's skills set the factors.
/// </summary>
public class Cannon : MonoBehaviour
{
    public enum CannonTouchControl
    {
        SingleTouch,
        AllTime
    }

    public enum BulletType
    {
        Shell,
        MortarBomb
    }

    public TankController mainTank;
    public GameObject bulletPrefab;
    public int fireCount = 1;
    public CannonTouchControl TouchControl = CannonTouchControl.SingleTouch;
    public BulletType bulletType = BulletType.Shell;
    public float reloadTime = 1;

    public float FirepowerAddive = 1;
    public float ReloadAddive = 1;
    public float BlastRangeFactor = 1;
    public float CriticalFactor = 1;

    float nextFireTime;

    public void Fire()
    {
        if (Reload())
        {
            FireProjectile(false);
            mainTank.FireEvent();
        }
    }

    /// <summary>
    /// The mortar's shot: the cannon turns to the ground point and fires at it.
    /// </summary>
    public void Fire(Vector3 target, bool remote)
    {
        if (Reload())
        {
            transform.rotation = Quaternion.LookRotation(target - transform.position);
            Debug.Log("Mortar fires at " + target);
            FireProjectile(remote);
            if (!remote)
            {
                mainTank.FireEvent();
            }
        }
    }

    // ReloadAddive scales the reload time; the reload skill lowers it.
    bool Reload()
    {
        if (Time.time < nextFireTime)
        {
            return false;
        }

        nextFireTime = Time.time + reloadTime * ReloadAddive;
        return true;
    }

    /// <summary>
    /// remote is true for the copy of another player's shot.
    /// </summary>
    public void FireProjectile(bool remote)
    {
        for (int i = 0; i < fireCount; i++)
        {
            Instantiate(bulletPrefab, transform.position, transform.rotation);
        }

        Debug.Log(transform.root.name + (remote ? " (remote copy)" : "") + " fires " + fireCount + " projectile(s)");
    }
}
