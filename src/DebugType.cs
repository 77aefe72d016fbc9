/// <summary>
/// Names four debug categories, numbered from zero in declaration order.
/// </summary>
public enum DebugType {
    Instantiate,
    PropagationVisualizer,
    UnitsPathfinding,
    StaticUnitManager,
}
