/// <summary>
/// Lever positions; ON comes first, so the default value is ON.
/// </summary>
public enum LeverState
{
    ON, OFF
}
