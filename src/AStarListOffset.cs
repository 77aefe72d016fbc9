/// <summary>Defines the list property offset values for the start and target node.</summary>
public enum AStarListOffset {
    None = 0,
    Open = 1,
    Closed = 2
}
