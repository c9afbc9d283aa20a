using UnityEngine;

/// <summary>
/// Marks a match scene: tanks and bars that find it play over the network.
/// </summary>
public class Multiplayer : MonoBehaviour
{
}
