/// <summary>
/// The handler fills Current, Total and Text by reference.
/// </summary>
public delegate void ProgressQueryHandler(object Sender, ref long Current, ref long Total, ref string Text);
