/// <summary>
/// Raised by DialogSystem when a dialogue has ended.
/// </summary>
public delegate void OnDialogComplete();
