using UnityEngine;

/// <summary>
/// What an Interactable or a TriggerArea runs; true when the interaction succeeded.
/// </summary>
public interface IAction
{
    bool Execute(GameObject interactor);
}
