/*
 * Moves the player's Rigidbody2D from input and feeds the direction to the animator. Input
 * callbacks set movement. FixedUpdate normalizes it, moves the body at moveSpeed and updates the
 * Horizontal and Vertical floats, while the game state decides when input counts and when
 * animation updates. In the editor, a held debug action switches the player between layers 0 and
 * 8.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class PlayerMovement : MonoBehaviour
{
  public float moveSpeed = 5f;
  public Rigidbody2D rigidbody;

  [SerializeField, HideInInspector]
  private Collider2D collider;

  public Vector2 movement;

  public bool debugCollision;

  Animator animator;
  private InputMaster inputActions;

  private void Awake()
  {
    inputActions = new InputMaster();

    inputActions.Player.Move.performed += (ctx) =>
    {
      // Prevent reading when transitioning; a release always stops the player
      if (Singleton<GameState>.Instance.currentState == GameState.State.Playing || ctx.ReadValue<Vector2>() == Vector2.zero)
        movement = ctx.ReadValue<Vector2>();
    };

    // Started and canceled track a held button, so the flag is true only while it is down.
    inputActions.Player.DebugCollision.started += (ctx) => debugCollision = true;
    inputActions.Player.DebugCollision.canceled += (ctx) => debugCollision = false;
  }

  private void OnEnable()
  {
    inputActions.Enable();
  }

  private void OnDisable()
  {
    inputActions.Disable();
  }

  void Start()
  {
    animator = GetComponent<Animator>();
    Singleton<Resetter>.Instance.SetPlayer(this.gameObject);
  }

  void Update()
  {
    if (Singleton<GameState>.Instance.currentState != GameState.State.Playing)
      return;

    // Debug code for layer change (testing)
    if (Application.isEditor)
    {
      if (this.gameObject.layer == 0 && debugCollision)
      {
        this.gameObject.layer = 8;
      }
      else if (this.gameObject.layer == 8 && !debugCollision)
      {
        this.gameObject.layer = 0;
      }
    }
  }

  void FixedUpdate()
  {
    if (Singleton<GameState>.Instance.currentState == GameState.State.Dialog)
    {
      // Zeroing here also sends zero to the animator below, and the player stays stopped after
      // dialogue until new input arrives.
      movement = Vector2.zero;
    }

    // Normalizing keeps every direction at the same speed: input (1,1) becomes about (0.71,0.71),
    // and a partial (0.5,0) becomes (1,0). At moveSpeed 5 and a 0.02 s step, the body moves 0.1
    // units; a zero vector stays zero.
    movement.Normalize();
    rigidbody.MovePosition(rigidbody.position + movement * moveSpeed * Time.fixedDeltaTime);
    UpdateAnimations();
  }

  void UpdateAnimations()
  {
    // During scene transitions the animator keeps its last direction values.
    if (animator != null && Singleton<GameState>.Instance.currentState != GameState.State.SceneTransition
                         )
    {
      animator.SetFloat("Horizontal", movement.x);
      animator.SetFloat("Vertical", movement.y);
    }
  }

  public void SetMovement(Vector2 newMovement)
  {
    movement = newMovement;
  }

  /// <summary>
  /// Runs in the editor when values change, filling the hidden serialized collider from this object
  /// if it is empty.
  /// </summary>
  private void OnValidate()
  {
    if (collider == null)
      collider = this.GetComponent<Collider2D>();
  }
}
