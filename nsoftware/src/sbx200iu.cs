/// <summary>
/// Delegate that returns a long size for a given object.
/// </summary>
public delegate long ObjectSizeFunc(object Obj);
