/*
 * Area state for the heart area that only stores a serialized story stage, exposed through
 * AreaState, and does nothing on initialization.
 */
using UnityEngine;
using Yarn.Unity;

public class HeartAreaState : GeneralAreaState
{
  public enum State
  {
    FirstTimeDistribution,
    SearchingConnie,
    PuzzlingPipes,
    PipePuzzleSolved,
    SearchDiary,
    GotDiary,
    Done
  }

  [SerializeField] private State state;

  public State AreaState
  {
    get { return state; }
    set { state = value; }
  }

  protected override void InitializeState()
  {
  }
}
