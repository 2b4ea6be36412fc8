/*
 * Restores Woody's saved progress in the joints area at start and keeps his sprite sorted against
 * the player. A freed Woody is moved to the object tagged Teleportation and given animation index
 * 1, or 2 once healed; otherwise he stays where he was placed.
 */
using UnityEngine;

public class WoodySetup : MonoBehaviour
{
    private Transform teleporterPosition;
    private Animator animator;
    private GameObject player;

    void Start()
    {
        // Requires an object tagged Teleportation in the scene, and looks it up even when Woody is
        // not free.
        teleporterPosition = GameObject.FindWithTag("Teleportation").GetComponent<Transform>();

        if (((JointsAreaState)GeneralAreaState.CurrentAreaState).woodyIsFree && !((JointsAreaState)GeneralAreaState.CurrentAreaState).woodyIsHealed)
        {
            // The changeAnimation index and the animator parameter are both set to the same value.
            gameObject.GetComponent<changeAnimation>().currentIndex = 1;
            transform.position = teleporterPosition.position;
            animator = GetComponent<Animator>();
            animator.SetInteger("animationIndex", 1);
        }
        else if (((JointsAreaState)GeneralAreaState.CurrentAreaState).woodyIsFree && ((JointsAreaState)GeneralAreaState.CurrentAreaState).woodyIsHealed)
        {
            gameObject.GetComponent<changeAnimation>().currentIndex = 2;
            transform.position = teleporterPosition.position;
            animator = GetComponent<Animator>();
            animator.SetInteger("animationIndex", 2);
        }
    }

    public void Update()
    {
        // Same rule as the saw trap: -56 when the player is lower on screen, -54 otherwise.
        player = GameObject.FindWithTag("Player");
        if (player.GetComponent<Transform>().position.y < GetComponent<Transform>().position.y)
        {
            GetComponent<SpriteRenderer>().sortingOrder = -56;
        }
        else
        {
            GetComponent<SpriteRenderer>().sortingOrder = -54;
        }
    }
}
