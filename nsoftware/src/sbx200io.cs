/// <summary>
/// Callback that takes one object and returns nothing.
/// </summary>
public delegate void ObjectCallback(object Obj);
