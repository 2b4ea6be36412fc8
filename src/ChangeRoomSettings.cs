/*
 * Once Woody is free, switches the room's AmbienceController to the working settings and applies
 * them at Start.
 */
using UnityEngine;

public class ChangeRoomSettings : MonoBehaviour
{

    public GameObject roomSettings;

    public AmbienceSettings workingSettings;

    void Start() {
        if ((GeneralAreaState.CurrentAreaState as JointsAreaState).woodyIsFree) {
            roomSettings.GetComponent<AmbienceController>().settings = workingSettings;
            roomSettings.GetComponent<AmbienceController>().UpdateSettings(-1f, null);
        }
    }
}
