/// <summary>
/// Exposes descriptive property names and a flag saying whether to serialize.
/// </summary>
public interface IDescriptiveObject
{
    string[] GetDescriptiveProps();
    bool GetShouldSerialize();
}
