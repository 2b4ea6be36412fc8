/*
 * A slot that accepts rings in a fixed order and keeps its progress in the brain area state. Start
 * restores ringIndex from ringSavedIndex and shows the sprites for the last ring placed. Execute
 * checks that the interactor's Collector carries ringOrder[ringIndex], calls Give, then advances
 * and saves the index. With three rings in place it opens the final room and enables the scene
 * transition.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Interactable))]
public class Gyroscope : MonoBehaviour, IAction
{
    public List<Item> ringOrder = new List<Item>();
    public List<Sprite> gyroSpr;
    public List<Sprite> upperGyroSpr;
    public GameObject upperSpriteObject;
    public int ringIndex;
    public string hintGood = "It fits.";
    public string noItemHint = "I need to put three rings into this Gyroscope.";
    public string hint;
    public string finalHint;
    public GameObject sceneTransitionTrigger;
    public AudioSource correctSound;
    public AudioSource machineSpinning;

    private void OnValidate()
    {
        InteractableUtil.AssignToInteractable(this);
    }
    public void Start()
    {
        ringIndex = ((BrainAreaState)GeneralAreaState.CurrentAreaState).ringSavedIndex;
        // Sprites are indexed by ringIndex - 1, the last ring placed; at 0 the default sprites
        // stay. The collider resize matches the one done on the first successful insert.
        if(ringIndex > 0)
        {
            GetComponent<BoxCollider2D>().size = new Vector2(2.7f, 0.9f);
            GetComponent<SpriteRenderer>().sprite = gyroSpr[(ringIndex - 1)];
            upperSpriteObject.GetComponent<SpriteRenderer>().sprite = upperGyroSpr[(ringIndex - 1)];

        }
    }
   
    public bool Execute(GameObject interactor)
    {
        Collector collector = interactor.GetComponent<Collector>();
        // If nothing is carried, the hint is shown and Execute reports false.
        if (!collector.carringItem)
        {
            Debug.Log("No item");
            Singleton<Monologue>.Instance.ShowHint(noItemHint);
            return false;
        }

        // The bounds check stops indexing past ringOrder once every ring is in. A wrong or extra
        // item only shows the hint.
        if (ringIndex < ringOrder.Count && ringOrder[ringIndex] == collector.carringItem)
        {
            GetComponent<BoxCollider2D>().size = new Vector2(2.7f, 0.9f);

            collector.Give();
            GetComponent<SpriteRenderer>().sprite = gyroSpr[ringIndex];
            upperSpriteObject.GetComponent<SpriteRenderer>().sprite = upperGyroSpr[ringIndex];
            ringIndex++;
            ((BrainAreaState)GeneralAreaState.CurrentAreaState).ringSavedIndex = ringIndex;
            Singleton<Monologue>.Instance.ShowHint(hintGood);
        }
        else
        {
            Singleton<Monologue>.Instance.ShowHint(hint);
        }

        // This runs after every interaction with a carried item, not only after an insert. Any
        // such interaction with ringIndex at 3 repeats the final hint, the sounds and the flags.
        if(ringIndex == 3)
        {
            Singleton<Monologue>.Instance.ShowHint(finalHint, 5f);
            sceneTransitionTrigger.SetActive(true);
            correctSound.Play();
            machineSpinning.Play();
            Singleton<GameState>.Instance.finalRoomOpen = true;
        }




        return true;
    }
}
