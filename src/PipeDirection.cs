/// <summary>
/// A direction or None; None is the default value 0.
/// </summary>
public enum PipeDirection
{
    None, Up, Right, Down, Left
}
