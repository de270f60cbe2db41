/// <summary>
/// Delegate that maps one object to another object.
/// </summary>
public delegate object ObjectTransform(object Source);
