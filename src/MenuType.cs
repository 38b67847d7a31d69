/// <summary>
/// Differentiates what type object is
/// </summary>
public enum MenuType {
    /// <summary>
    /// Parent has value zero, so an unassigned MenuType reads as Parent.
    /// </summary>
    Parent,
    Toggle, //used for objects that change states
    Activatable,//used for objects that just perfome on fanc
    Locked//If object is locked
};
