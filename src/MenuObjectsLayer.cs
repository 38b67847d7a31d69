/// <summary>
/// Layer of object when Ring menu
/// </summary>
public enum MenuObjectsLayer
{
    /// <summary>
    /// CenterLayer is zero, so unassigned fields of this type read as CenterLayer.
    /// </summary>
    CenterLayer,
    LeftLayer,
    RightLayer,
    SideLayer
}
