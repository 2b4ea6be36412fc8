/*
 * A door whose opened state persists through the lungs area state. It reopens at start if
 * grateOpened is set, and a successful unlock opens it, hides its hint and sets that flag.
 */
using UnityEngine;

public class GrateSave : Door
{
    void Start()
    {
        if (LungsAreaState.Instance.grateOpened)
        {
            Open();
        }
    }

    public override bool Unlock(Item key)
    {
        bool success = base.Unlock(key);
        if (success)
        {
            Open();

            Interactable interactable = GetComponent<Interactable>();
            if (interactable != null)
            {
                interactable.displayHint = false;
            }

            LungsAreaState.Instance.grateOpened = true;
        }

        return success;
    }
}
