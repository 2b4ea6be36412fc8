/*
 * Toggles a lever between ON and OFF on interaction, sliding its stick sideways to match, and
 * supplies the on/off word for the interaction hint.
 */
using UnityEngine;

[RequireComponent(typeof(Interactable))]
public class Lever : MonoBehaviour, IAction, IDynamicInteraction
{
    public LeverState state;
    public GameObject stick;

    private void OnValidate()
    {
        InteractableUtil.AssignToInteractable(this);
    }

    public bool Execute(GameObject interactor)
    {
        // Turning ON shifts the stick 0.4 units right and turning OFF shifts it 0.4 left, so two
        // toggles return it to where it started.
        float moveDirection = 0.4f;

        if (state ==  LeverState.ON)
        {
            state = LeverState.OFF;
            moveDirection *= -1;
        }
        else
        {
            state = LeverState.ON;
        }

        stick.transform.position = new Vector2(stick.transform.position.x + moveDirection, stick.transform.position.y);
        return true;
    }

    /// <summary>
    /// Returns the action the next interaction would perform, which is the opposite of the current
    /// state.
    /// </summary>
    public string GetDialogSuffix(GameObject interactor)
    {
        if (state == LeverState.ON)
        {
            return "off";
        }
        else
        {
            return "on";
        }
    }
}
