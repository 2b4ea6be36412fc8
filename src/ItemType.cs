/// <summary>
/// Kinds of item; GameScenes.CreateItem gives the key asset the Key kind.
/// </summary>
public enum ItemType
{
    Key, Valve, emptyBottle, filledBottle
}
