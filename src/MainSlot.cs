/*
 * Coordinates a three-slot puzzle. SlotMachine objects set slot1 to slot3 and call CheckAllSlots.
 * The first time all three are true, it plays the pump animation and sound, stops the other sounds
 * and the camera shake, swaps the monologue trigger for the cutscene trigger and sets the brain
 * area room state to 1. The scene starts with a light camera shake.
 */
using UnityEngine;

public class MainSlot : MonoBehaviour
{
    public bool slot1;
    public bool slot2;
    public bool slot3;
    public Animator waterpumpAnim;
    public AudioSource correctDing;
    public AudioSource waterPumpSound;
    public AudioSource selectionSound;
    public AudioSource waterOutsideSound;
    public AudioSource cryingToni;
    public GameObject monologueTrigger;
    public GameObject cutsceneTrigger;
    public string hint;
    private bool solved;


    public void Start()
    {
        Singleton<CameraFollow>.Instance.shakeStrength = 0.1f;
        Singleton<CameraFollow>.Instance.shakeFrequency = 5.2f;
        Singleton<CameraFollow>.Instance.shaking = true;
    }

    /// <summary>
    /// Returns true once solved or when all slots are set, and false otherwise. After solving, it
    /// skips every check and effect.
    /// </summary>
    public bool CheckAllSlots()
    {

        if(!solved)
        {
            if(slot1 && slot2 && slot3)
            {
                Debug.Log("You solved the Slot Puzzle!");
                solved = true;
                waterpumpAnim.SetBool("PuzzleSolved", true);
                correctDing.Play();
                waterPumpSound.Stop();
                waterOutsideSound.Stop();
                cryingToni.Stop();
                monologueTrigger.SetActive(false);
                cutsceneTrigger.SetActive(true);
                Singleton<CameraFollow>.Instance.shaking = false;
                Singleton<Monologue>.Instance.ShowHint(hint, 5f);
                ((BrainAreaState)GeneralAreaState.CurrentAreaState).currentRoomState = 1;
                
                return true;
            }
            else
            {
                return false;
            }
        }
        return true;
      
    }

    public void PlaySelectionSound()
    {
        selectionSound.Play();

    }






}
