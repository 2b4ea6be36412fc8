/*
 * A fuse box that accepts one specific item. Start restores a filled box from the skasten flag
 * that matches thisSicherheitskasten (1 to 3) by showing finalSprite, turning on the light and
 * locking the door to the entrance. Execute takes the needed item from the interactor's Collector,
 * sets that flag, turns on the light and reports to MainPuzzle.CountSicherungskasten, which drives
 * the door, ambience and alarm milestones.
 */
using UnityEngine;

[RequireComponent(typeof(Interactable))]
public class Sicherungskasten : MonoBehaviour, IAction
{
    public Item neededItem;
    public Sprite finalSprite;
    public int thisSicherheitskasten;
    public MainPuzzle mainPuzzle;
    public GameObject lightSource;
    public Door doorToEntrance;
    public string noItem;
    public string wrongItem;
    public string correctItem;

    private void OnValidate()
    {
        InteractableUtil.AssignToInteractable(this);
    }

    public void Start()
    {
        if(thisSicherheitskasten == 1 && ((BrainAreaState)GeneralAreaState.CurrentAreaState).skasten1)
        {
            GetComponent<SpriteRenderer>().sprite = finalSprite;
            lightSource.SetActive(true);
            doorToEntrance.Lock();
        }

        if(thisSicherheitskasten == 2 && ((BrainAreaState)GeneralAreaState.CurrentAreaState).skasten2)
        {
            GetComponent<SpriteRenderer>().sprite = finalSprite;
            lightSource.SetActive(true);
            doorToEntrance.Lock();
        }

        if (thisSicherheitskasten == 3 && ((BrainAreaState)GeneralAreaState.CurrentAreaState).skasten3)
        {
            GetComponent<SpriteRenderer>().sprite = finalSprite;
            lightSource.SetActive(true);
            doorToEntrance.Lock();
        }
    }

    public bool Execute(GameObject interactor)
    {
        // The entrance door is locked on every interaction, before any item check, even when
        // nothing is carried.
        doorToEntrance.Lock();
        Collector collector = interactor.GetComponent<Collector>();
        // If nothing is carried, Execute shows noItem and reports false.
        if (!collector.carringItem)
        {

            Debug.Log("No item");
            Singleton<Monologue>.Instance.ShowHint(noItem);
            return false;
        }

        // A matching item calls Give on the collector. Any other item only shows wrongItem, and
        // Execute still returns true.
        if (neededItem == collector.carringItem)
        {

            collector.Give();
            GetComponent<SpriteRenderer>().sprite = finalSprite;
            // Only values 1 to 3 set a saved flag. Any other value still counts toward the
            // MainPuzzle, but Start will not restore it.
            if (thisSicherheitskasten == 1)
            {
                ((BrainAreaState)GeneralAreaState.CurrentAreaState).skasten1 = true;
            }

            if (thisSicherheitskasten == 2)
            {
                ((BrainAreaState)GeneralAreaState.CurrentAreaState).skasten2 = true;
            }

            if (thisSicherheitskasten == 3)
            {
                ((BrainAreaState)GeneralAreaState.CurrentAreaState).skasten3 = true;
            }
            lightSource.SetActive(true);
            Singleton<Monologue>.Instance.ShowHint(correctItem);
            mainPuzzle.CountSicherungskasten();

        }
        else
        {
            Singleton<Monologue>.Instance.ShowHint(wrongItem);
        }




        return true;
    }

    public void changeSpriteToActive()
    {

    }


}
