public enum DebugType {
    Instantiate,
}
