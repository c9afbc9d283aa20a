/*
 * Tracks one battle's state and frag count. Start moves the state from None to Playing,
 * SetGameOver changes it to GameOver in a coroutine once the delay has passed, and AddFrags adds
 * to the running total.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// One battle: it starts with its scene and ends with SetGameOver.
/// </summary>
public class Gameplay : MonoBehaviour
{
    public enum GameState
    {
        None,
        Playing,
        GameOver
    }

    public GameState gameState = GameState.None;
    public int frags;

    void Start()
    {
        gameState = GameState.Playing;
    }

    public GameState getGameState()
    {
        return gameState;
    }

    public void SetGameOver(bool won, float delay)
    {
        StartCoroutine(GameOver(won, delay));
    }

    IEnumerator GameOver(bool won, float delay)
    {
        yield return new WaitForSeconds(delay);
        gameState = GameState.GameOver;
        Debug.Log(won ? "Game over: won" : "Game over: lost");
    }

    public void AddFrags(int count)
    {
        frags += count;
    }
}
