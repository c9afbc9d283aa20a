using UnityEngine;

/// <summary>
/// The tank's active repair, with the force its skill gives.
/// </summary>
public class ActiveRepair : MonoBehaviour
{
    public float repairForce;

    public void SetRepairForce(float value)
    {
        repairForce = value;
    }
}
