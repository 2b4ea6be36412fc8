/// <summary>
/// Three states of a collectable: unchanged, carried or dropped.
/// </summary>
public enum CollectableStateType
{
    Unchanged, Carrying, Dropped
}
