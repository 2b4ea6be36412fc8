using System;
using UnityEngine.InputSystem;

/// <summary>
/// Names of the controls bound to an action, for labels such as "Press E".
/// </summary>
public static class InputManagerUtils
{
    /// <summary>The key of the action's first keyboard binding ("e"), or "" when it has none.</summary>
    public static string GetKeyboardKeyForAction(InputAction action)
    {
        return GetControlForAction(action, "<Keyboard>");
    }

    /// <summary>The button of the action's first gamepad binding ("buttonSouth"), or "" when it has none.</summary>
    public static string GetGamepadButtonForAction(InputAction action)
    {
        return GetControlForAction(action, "<Gamepad>");
    }

    private static string GetControlForAction(InputAction action, string device)
    {
        foreach (InputBinding binding in action.bindings)
        {
            string path = binding.path;
            if (path != null && path.StartsWith(device, StringComparison.OrdinalIgnoreCase))
                return path.Substring(path.LastIndexOf('/') + 1);
        }
        return "";
    }
}
