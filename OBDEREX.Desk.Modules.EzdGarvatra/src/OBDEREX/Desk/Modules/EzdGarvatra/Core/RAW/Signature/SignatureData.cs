namespace OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW.Signature;

/// <summary>
/// Keeps the signing library objects of one signing run and releases them together.
/// </summary>
public class SignatureData : IDisposable
{
    private readonly List<object> _components = new List<object>();

    public void AddComponent(object component)
    {
        if (component != null && !_components.Contains(component))
        {
            _components.Add(component);
        }
    }

    public virtual void Dispose()
    {
        // released in reverse order of registration: later objects may refer to earlier ones
        for (var i = _components.Count - 1; i >= 0; i--)
        {
            try
            {
                (_components[i] as IDisposable)?.Dispose();
            }
            catch (Exception)
            {
            }
        }
        _components.Clear();
    }
}
