/*
 * Sets the entrance room's doors at scene start from saved progress. Room state 0 opens the water
 * door and state 1 opens the gyro door. An open final room overrides both by locking them and
 * opening the final door. The Toni door opens on its own flag.
 */
using UnityEngine;
 
 
public class EntranceRoomHandler : MonoBehaviour
{
    public Door WaterDoor;
    public Door GyroDoor;
    public Door FinalDoor;
    public Door ToniDoor;
    public void Start()
    {
        if(((BrainAreaState)GeneralAreaState.CurrentAreaState).currentRoomState == 0)
        {
            WaterDoor.Open();
            GyroDoor.Lock();
            FinalDoor.Lock();
        }

        if(((BrainAreaState)GeneralAreaState.CurrentAreaState).currentRoomState == 1)
        {
            WaterDoor.Lock();
            GyroDoor.Open();
            FinalDoor.Lock();
        }

        if(Singleton<GameState>.Instance.finalRoomOpen)
        {
            WaterDoor.Lock();
            GyroDoor.Lock();
            FinalDoor.Open();
        }

        if (((BrainAreaState)GeneralAreaState.CurrentAreaState).toniRoomUnlocked)
        {
            ToniDoor.Open();
        }



    }
}
