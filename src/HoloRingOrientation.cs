/// <summary>
/// A Ring menu maintain the objects it displays in different areas (low to high).
/// This denotes the orientation that the TransformActivator must ensure that objects
/// are correctly faced while holos are in that multiple area.
/// </summary>
public enum HoloRingOrientation
{
    /// <summary>
    /// FacingUp is value zero, the default for any unset field.
    /// </summary>
    FacingUp,
    FacingDown,
    FacingLeft,
    FacingRight
}
