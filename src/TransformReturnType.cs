/// <summary>
/// Chooses whether a transform value is reported in Local or World space.
/// </summary>
public enum TransformReturnType {
    Local,
    World
};
