/*
 * Area state whose initialization override is empty, adding no setup.
 */
using UnityEngine;

public class TestAreaState : GeneralAreaState
{
    protected override void InitializeState()
    {

    }
}
