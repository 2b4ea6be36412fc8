/*
 * Switches the game into Cutscene state when the credits start.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CreditsController : MonoBehaviour
{

    void Start()
    {
        GameState.Instance.currentState = GameState.State.Cutscene;
    }
}
