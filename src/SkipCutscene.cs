/// <summary>
/// Delegate type for a callback that takes no arguments and returns a bool.
/// </summary>
public delegate bool SkipCutscene();
