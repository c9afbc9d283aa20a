using UnityEngine;

/// <summary>
/// The tank's active protection, with the ammo its skill gives.
/// </summary>
public class ActivePRO : MonoBehaviour
{
    public int ammo;

    public void LoadAmmo(int count)
    {
        ammo = count;
    }
}
