/// <summary>Defines the highlight color for the mouseover event.</summary>
public enum MouseOverHighlightType {    
    NPC = 0,
    Object = 1,
    Plant = 2,
    Player = 3,
    TaskMarker = 4,
    Zombie = 5,
}
