/*
 * One pipe of the distribution-room puzzle. Each interaction turns it one step through the
 * directions from Up to Left and back, and saves the direction under the Interactable's Id in the
 * heart area state. It then tells DistributionRoom whether the pipe now matches correctDirection.
 * Once correct, the pipe locks, goes inactive and its puddle fades out; a wrong direction fades
 * the puddle in. Start restores the saved direction, or snaps to the correct one once the puzzle
 * is solved.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Interactable))]
[RequireComponent(typeof(SpriteRenderer))]
public class PipeRotator : MonoBehaviour, IAction {

    public PipeDirection correctDirection = PipeDirection.Up;
    public PipeDirection currentDirection = PipeDirection.Up;

    public List<Sprite> pipes;

    public Puddle puddle;

    public DistributionRoom room;

    private SpriteRenderer spriteRenderer;
    private HeartAreaState state;

    private Interactable interactable;
    private AudioSource audioSource;

    private bool locked = false;

    private void UpdateSprite() {
        // Keep the index at least 0.
        int index = Mathf.Max((int) currentDirection - 1, 0);
        spriteRenderer.sprite = pipes[index];
    }

    public bool Execute(GameObject interactor) {
        if (locked) return true;
        if (state.AreaState < HeartAreaState.State.PuzzlingPipes) {
            Singleton<Monologue>.Instance.ShowHint("So here are the broken Pipes. But where is Connie?");
            return false;
        }

        // Steps through the enum by its numeric value, wrapping from past Left back to Up.
        currentDirection = (PipeDirection) ((int)currentDirection + 1);
        if (currentDirection > PipeDirection.Left) {
            currentDirection = PipeDirection.Up;
        }
        audioSource.Play();
        state.SetState(interactable.Id, currentDirection);
        
        room.SetPipeState(interactable.Id, currentDirection == correctDirection);
        
        UpdateSprite();
        CheckCorrect();
        
        return true;
    }

    private void CheckCorrect() {
        if (currentDirection == correctDirection) {
            puddle.FadeOut();
            locked = true;
            interactable.Inactive = true;
            return;
        }
        puddle.FadeIn();
    }

    void Awake() {
        if (!spriteRenderer) {
            spriteRenderer = GetComponent<SpriteRenderer>();
        }
        UpdateSprite();
    }

    void Start() {
        interactable = GetComponent<Interactable>();
        audioSource = GetComponent<AudioSource>();
        state = GeneralAreaState.CurrentAreaState as HeartAreaState;
        if (state.AreaState < HeartAreaState.State.PipePuzzleSolved) {
            // A saved value of None keeps the currentDirection set in the inspector.
            PipeDirection previousState = state.GetStateFor<PipeDirection>(interactable.Id);
            if (previousState != PipeDirection.None) {
                currentDirection = previousState;
            }
            // Reporting every pipe at Start lets DistributionRoom count all pipes, which its solve
            // check compares against.
            room.SetPipeState(interactable.Id, currentDirection == correctDirection);
        } else {
            interactable.Inactive = true;
            currentDirection = correctDirection;
        }
        CheckCorrect();
        UpdateSprite();
    }
}
