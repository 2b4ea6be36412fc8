/*
 * Area state for the main area, with no extra state or initialization.
 */
using UnityEngine;
using Yarn.Unity;

public class MainAreaState : GeneralAreaState
{
  protected override void InitializeState()
  {
  }
}
