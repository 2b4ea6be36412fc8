/*
 * The Yarn command changeState moves Woody through two steps in the joints area. The first call
 * marks him free, shows the freed wall and floor detail tilemaps, and switches the room ambience
 * to the working settings. A later call marks him healed and enables the final fade trigger's
 * collider.
 */
using UnityEngine;
using Yarn.Unity;

public class WoodyStateChange : MonoBehaviour
{
    public GameObject roomSettings;
    public AmbienceSettings workingSettings;
    public AmbienceSettings finalSettings;
    public GameObject FinalFadeTrigger;
    public GameObject wallDetailsWoodyFree;
    public GameObject floorDetailsWoodyFree;


    [YarnCommand("changeState")]
    public void StateChange(string argument)
    {

        // The argument is ignored and progress depends only on the saved woodyIsFree flag, so
        // every call after the first repeats the healed step.
        if (((JointsAreaState)GeneralAreaState.CurrentAreaState).woodyIsFree)
        {
            ((JointsAreaState)GeneralAreaState.CurrentAreaState).woodyIsHealed = true;

            //Enable Final Fade Trigger
            FinalFadeTrigger.GetComponent<BoxCollider2D>().enabled = true;
        }
        else
        {
            //Change State to Woody Free
            ((JointsAreaState)GeneralAreaState.CurrentAreaState).woodyIsFree = true;

            //Re-Enable the seperated tilemaps
            wallDetailsWoodyFree.GetComponent<UnityEngine.Tilemaps.TilemapRenderer>().enabled = true;
            floorDetailsWoodyFree.GetComponent<UnityEngine.Tilemaps.TilemapRenderer>().enabled = true;
            roomSettings.GetComponent<AmbienceController>().settings = workingSettings;
            // The new settings are assigned first, then UpdateSettings is called to apply them.
            roomSettings.GetComponent<AmbienceController>().UpdateSettings();
        }
    }
}
