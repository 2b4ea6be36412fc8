/// <summary>
/// Door states; BuildRoom starts its door as Locked.
/// </summary>
public enum DoorState
{
    Opened, Closed, Locked
}
