/*
 * Each frame, compares GameState's mode with the last one seen and, on a change, turns the listed
 * components off on entering a disable state or back on on entering an enable state. hasDisabled
 * makes the two steps alternate, so later disable states do nothing and enable states act only
 * after a disable. Only Behaviour and Renderer components are switched; other entries are ignored.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GameStateBehaviourController : MonoBehaviour
{
    /// <summary>
    /// Starts as the first enum value, Playing, so starting in Playing does not count as a change.
    /// </summary>
    private GameState.State lastState;

    public List<GameState.State> enableGameStates = new List<GameState.State> { GameState.State.Playing };
    public List<GameState.State> disableGameStates = new List<GameState.State> { GameState.State.Cutscene, GameState.State.Dialog };

    public List<Component> behaviours;

    private bool hasDisabled;

    private void Update()
    {
        var currentState = GameState.Instance.currentState;

        // With the default lists, Playing to Dialog disables, Dialog to Cutscene does nothing, and
        // Cutscene to Playing enables; Menu is in neither list and changes nothing.
        if (currentState != lastState)
        {
            // Check for disable
            if (!hasDisabled && disableGameStates.Contains(currentState))
                DisableBehaviours();
            // Check for enable
            else if (hasDisabled && enableGameStates.Contains(currentState))
                EnableBehaviours();

            lastState = currentState;
        }
    }

    private void DisableBehaviours()
    {
        hasDisabled = true;

        foreach (var behaviour in behaviours)
        {
            if (behaviour is Behaviour)
                (behaviour as Behaviour).enabled = false;
            else if (behaviour is Renderer)
                (behaviour as Renderer).enabled = false;
        }
    }

    private void EnableBehaviours()
    {
        hasDisabled = false;

        foreach (var behaviour in behaviours)
        {
            if (behaviour is Behaviour)
                (behaviour as Behaviour).enabled = true;
            else if (behaviour is Renderer)
                (behaviour as Renderer).enabled = true;
        }
    }

    //Editor Helpers
    private void OnValidate()
    {
        // A state listed in both places is removed from the disable list, so enabling wins.
        foreach (var state in enableGameStates)
        {
            if (disableGameStates.Contains(state) && disableGameStates.Count > 0)
            {
                disableGameStates.Remove(state);
            }
        }
    }
}
