/*
 * Lazily created singleton that gives the label to show for the Interact and Drop actions. When
 * any gamepad is connected it uses the gamepad binding, renamed to Xbox face letters; otherwise it
 * uses the keyboard binding. The result is always upper-cased.
 */
using UnityEngine;
using UnityEngine.InputSystem;


public class InputMapping {
    private static InputMapping instance;
    public static InputMapping Instance {
        get
        {
            if (instance == null) {
                instance = new InputMapping();
            }
            return instance;
        }
    }
    private InputMaster inputActions;

    private InputMapping()
    {
        inputActions = new InputMaster();
    }

    public string GetInteractionKey()
    {
        // A connected gamepad takes priority even if the keyboard is in use; a gamepad binding
        // named buttonSouth comes out as "A".
        return Gamepad.all.Count > 0 ? GetXboxButtonName(InputManagerUtils.GetGamepadButtonForAction(inputActions.Player.Interact)).ToUpper() : InputManagerUtils.GetKeyboardKeyForAction(inputActions.Player.Interact).ToUpper();
    }

    public string GetDropKey()
    {
        return Gamepad.all.Count > 0 ? GetXboxButtonName(InputManagerUtils.GetGamepadButtonForAction(inputActions.Player.Drop)).ToUpper() : InputManagerUtils.GetKeyboardKeyForAction(inputActions.Player.Drop).ToUpper();
    }

    /// <summary>
    /// Matching ignores case and surrounding spaces, so " buttonEast " gives "B"; any other name is
    /// returned unchanged, and the caller upper-cases it.
    /// </summary>
    private static string GetXboxButtonName(string button)
    {
        switch (button.ToUpper().Trim())
        {
            case "BUTTONSOUTH":
                return "A";
            case "BUTTONEAST":
                return "B";
            case "BUTTONWEST":
                return "X";
            case "BUTTONNORTH":
                return "Y";
            default:
                return button;
        }
    }
}
