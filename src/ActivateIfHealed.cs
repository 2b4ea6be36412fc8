/*
 * Enables the assigned component at start only if the current area is healed; otherwise it stays
 * disabled.
 */
using UnityEngine;

public class ActivateIfHealed : MonoBehaviour
{
    public Behaviour component;

    private void Start()
    {
        component.enabled = false;

        if (GeneralAreaState.CurrentAreaState.isHealed)
        {
            component.enabled = true;
        }
    }   
}
