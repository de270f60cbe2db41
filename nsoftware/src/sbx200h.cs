/// <summary>
/// Delegate that takes a byte array and returns a byte array.
/// </summary>
public delegate byte[] BytesTransform(byte[] Data);
