using UnityEngine;
 
public class MainRoomManager : MonoBehaviour
{
    public Door HeartDoor;
    public Door JointDoor;
    public Door LungDoor;
    public GameObject jointSpriteRenderer;
    public GameObject lungSpriteRenderer;

    // Start is called before the first frame update
    void Start()
    {
        // Room order is compared by numeric value: 0 means nothing done yet, and higher values
        // mean later rooms are finished.
        GameState.Room RoomState = Singleton<GameState>.Instance.roomDone;

        if ((int)RoomState == 0)
        {
            HeartDoor.Unlock();
        }
        else if ((int)RoomState > 0)
        {
            HeartDoor.Lock();
            HeartDoor.lockedText = "I already fixed Toni's heart";
            jointSpriteRenderer.SetActive(true);
        }
        // Only the state just after Heart unlocks the joint door. Any later state locks it and
        // shows the lung sprite.
        switch(RoomState)
        {
            case GameState.Room.Heart:
                JointDoor.Unlock();
                break;

            default:
                if ((int)RoomState>1)
                {
                    JointDoor.Lock();
                    JointDoor.lockedText = "I already fixed Toni's knee";
                    lungSpriteRenderer.SetActive(true);
                }
                break;
        }
        // The lung door unlocks only while Joints is the most recent room done.
        switch(RoomState)
        {
            case GameState.Room.Joints:
                LungDoor.Unlock();
            break;
        }
    }
}
