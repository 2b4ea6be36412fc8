using UnityEngine;
using UnityEngine.SceneManagement;

[RequireComponent(typeof(BoxCollider2D))]
public class SceneTransitionTrigger : MonoBehaviour
{
    [SerializeField, HideInInspector]
    private BoxCollider2D collider;

    public SceneTransitionInfo transitionInfo;

    /// <summary>
    /// Resolved through the singleton on every access rather than cached.
    /// </summary>
    private SceneTransition Transition => Singleton<SceneTransition>.Instance;

    private void Start()
    {
        // Set this scene as the active one
        if (gameObject.scene != SceneManager.GetActiveScene())
        {
            // Objects created afterwards go into the active scene, so this trigger's own scene
            // takes over from any scene loaded alongside it.
            SceneManager.SetActiveScene(gameObject.scene);
        }

        // if the transitionInfo is not playing a cutscene we need to add the player spawn position to the local
        // transitions data
        //
        // this is because the inspector can't let the user select a target position in the world (for now)
        //
        // so when the user sets a new player position, they're actually setting an offset from the trigger's position
        //
        // this corrects that by shifting the new player position by the trigger's position
        if (transitionInfo.type == SceneTransitionType.Local ||
           (transitionInfo.type == SceneTransitionType.FadeTo &&
            transitionInfo.fadeToState == GameState.State.Playing))
        {
            // Start runs once per instance, so the offset is added once and becomes a world
            // position. Example: trigger at (10, 2) with offset (1, 0) gives (11, 2).
            transitionInfo.newPlayerPosition += (Vector2)transform.position;
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // The state check stops a second trigger from starting while a transition is already
        // running.
        if (other.tag == "Player" && Singleton<GameState>.Instance.currentState != GameState.State.SceneTransition)
        {
            // Ready must come before StartTransition so the transition uses this trigger's info.
            Transition.Ready(transitionInfo);
            Transition.StartTransition(other.gameObject);
        }
    }

    private void OnValidate()
    {
        if (collider == null)
        {
            collider = GetComponent<BoxCollider2D>();
        }

        // Forced on so OnTriggerEnter2D fires instead of the collider blocking the player.
        collider.isTrigger = true;

        if (transitionInfo.sceneForBuild != null)
        {
            // adds the scene transition name to the gameobject's name
            name = $"SceneTransitionTrigger ({transitionInfo.sceneForBuild.name}) ({transitionInfo.type.ToString()})";
        }
    }

    private void OnDrawGizmos()
    {
        // Draws a yellow cube which represents the collider's dimensions and position
        if (collider != null)
        {
            Gizmos.color = new Color(1, 1, 0, 0.6f);
            Gizmos.DrawCube(transform.position + (Vector3)collider.offset, collider.size);
        }
    }

    private void OnDrawGizmosSelected()
    {
        // Draws a blue sphere which represents the player spawn position in local transition or scene
        if (transitionInfo.type == SceneTransitionType.Local || (transitionInfo.type == SceneTransitionType.FadeTo && transitionInfo.fadeToState != GameState.State.Cutscene))
        {
            Gizmos.color = new Color(0, 0, 1, 0.4f);
            // In edit mode newPlayerPosition is still an offset, so the trigger position is added
            // to place the sphere.
            Gizmos.DrawSphere(transitionInfo.newPlayerPosition + (Vector2)transform.position, 0.5f);
        }
    }
}
