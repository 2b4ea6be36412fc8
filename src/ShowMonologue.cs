/*
 * Action that shows a fixed hint through the Monologue singleton for hintTime seconds and always
 * reports success; the parameterless overload runs it without a player.
 */
using UnityEngine;

public class ShowMonologue : MonoBehaviour, IAction
{
    public float hintTime = 3f;
    public string hint;

    public bool Execute(GameObject player)
    {
        Singleton<Monologue>.Instance.ShowHint(hint, hintTime);
        return true;
    }

    public void Execute()
    {
        Execute(null);
    }
}
