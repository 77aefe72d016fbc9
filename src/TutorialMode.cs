/// <summary>Defines the tutorial mode.</summary>
public enum TutorialMode {
    ForProfressionals = 0,
    ForAdvancedPlayers = 1,
    ForBeginners = 2,
}
