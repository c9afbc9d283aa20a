using UnityEngine;

/// <summary>
/// The scene's spawn points.
/// </summary>
public class Spawn : MonoBehaviour
{
    public Transform[] spawnPoints;

    /// <summary>
    /// One of the spawn points at random; null when there is none.
    /// </summary>
    public Transform GetRandomSpawn()
    {
        if (spawnPoints == null || spawnPoints.Length == 0)
        {
            return null;
        }

        return spawnPoints[Random.Range(0, spawnPoints.Length)];
    }
}
