using UnityEngine;

/// <summary>
/// The upgrades on sale for the tanks.
/// </summary>
public class Shop : MonoBehaviour
{
    public ShopItemUpgrade[] UpgradesList;
}
