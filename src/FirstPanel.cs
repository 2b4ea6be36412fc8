/*
 * Panel that advances one step per interaction. Each press plays a sound, swaps in the next
 * console sprite and lights the next light. After maxScore presses it reports spriteToActivate to
 * the MainPanel once.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Interactable))]
public class FirstPanel : MonoBehaviour, IAction
{
    public int maxScore;
    public int currentScore;
    public List<GameObject> lights = new List<GameObject>();
    public List<Sprite> consoleSprites = new List<Sprite>();
    public MainPanel mp;
    public AudioSource interactSound;
    private bool reachedMaxScore;
    public int spriteToActivate;

    public bool Execute(GameObject interactor)
    {
        interactSound.Play();
        if(!reachedMaxScore)
        {
            // currentScore indexes both lists, so consoleSprites and lights each need at least
            // maxScore entries.
            GetComponent<SpriteRenderer>().sprite = consoleSprites[currentScore];
            lights[currentScore].SetActive(true);
            currentScore++;
            if (currentScore == maxScore)
            {
                mp.IncreaseMainPanelScore(spriteToActivate);              
                reachedMaxScore = true;
            }
        }

        return true;
    }

    private void OnValidate()
    {
        InteractableUtil.AssignToInteractable(this);
    }


}
