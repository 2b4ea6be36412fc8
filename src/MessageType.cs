/// <summary>
/// A message kind with a single member, Info.
/// </summary>
public enum MessageType
{
    Info
}
