/// <summary>Defines the values above AStar's WhichListOffset that mark a cell open or closed in the current search.</summary>
public enum AStarListOffset {
    None = 0,
    Open = 1,
    Closed = 2
}
