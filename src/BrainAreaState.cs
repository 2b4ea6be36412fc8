/*
 * Area state that holds serialized progress flags and counters, grouped for the entrance, gyro and
 * final rooms; its InitializeState does no setup of its own.
 */
using UnityEngine;

public class BrainAreaState : GeneralAreaState
{
    [Header("Entrance States")]
    public bool toniRoomUnlocked = false;
    public int currentRoomState = 0;

    [Header("Gyro States")]
    public int ringSavedIndex;

    [Header("Final Room States")]
    public int sicherungsKaestenSpeicher = 0;
    public bool skasten1 = false, skasten2 = false, skasten3 = false;

    protected override void InitializeState()
    {

    }
}
