using UnityEngine;

/// <summary>
/// Draws the tank's shadow while enabled. A rendering placeholder: there is no renderer here.
/// </summary>
public class DrawTankShadow : MonoBehaviour
{
}
