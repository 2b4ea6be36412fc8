/// <summary>
/// A mode enum with a single member, INITIAL.
/// </summary>
public enum WindEngineMode
{
    INITIAL
}
