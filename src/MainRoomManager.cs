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
        // Room order is compared by enum order: Nothing means nothing done yet, and later values
        // mean later rooms are finished.
        GameState.Room roomState = Singleton<GameState>.Instance.roomDone;

        if (roomState == GameState.Room.Nothing)
        {
            HeartDoor.Unlock();
        }
        else if (roomState > GameState.Room.Nothing)
        {
            HeartDoor.Lock();
            HeartDoor.lockedText = "I already fixed Toni's heart";
            jointSpriteRenderer.SetActive(true);
        }
        // Only the state just after Heart unlocks the joint door. Any later state locks it and
        // shows the lung sprite.
        switch(roomState)
        {
            case GameState.Room.Heart:
                JointDoor.Unlock();
                break;

            default:
                if (roomState > GameState.Room.Heart)
                {
                    JointDoor.Lock();
                    JointDoor.lockedText = "I already fixed Toni's knee";
                    lungSpriteRenderer.SetActive(true);
                }
                break;
        }
        // The lung door unlocks only while Joints is the most recent room done.
        switch(roomState)
        {
            case GameState.Room.Joints:
                LungDoor.Unlock();
            break;
        }
    }
}
