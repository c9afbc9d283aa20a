using UnityEngine;

/// <summary>
/// An on-screen stick: while it is held, offset is the stick's direction.
/// </summary>
public class Joystick : MonoBehaviour
{
    public bool isMoving;
    public Vector2 offset;
}
