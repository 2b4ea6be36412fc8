using UnityEngine;

/// <summary>
/// Adds a suffix that depends on the current state to the interaction prompt.
/// </summary>
public interface IDynamicInteraction
{
    string GetDialogSuffix(GameObject interactor);
}
