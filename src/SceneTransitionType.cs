/// <summary>
/// Kinds of scene change; GameScenes builds only FadeTo transitions.
/// </summary>
public enum SceneTransitionType
{
    Local, MoveTo, FadeTo
}
