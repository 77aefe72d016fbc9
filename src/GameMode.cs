/// <summary>Provides a mode for the current game state by key press or key toggle.</summary>
public enum GameMode {
    /// <summary>The game mode.</summary>
    Game,

    /// <summary>The dialog mode.</summary>
    Dialog,

    /// <summary>The pause menu mode.</summary>
    PauseMenu,

    /// <summary>The menu mode.</summary>
    Menu,

    /// <summary>The cutscene mode.</summary>
    Cutscene,

    /// <summary>The paused cutscene mode.</summary>
    CutscenePause,

    /// <summary>The map mode.</summary>
    Map
}
