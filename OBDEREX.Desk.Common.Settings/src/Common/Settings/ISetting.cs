/*
 * Contract for one typed setting that has a current and a default value, each settable from TType
 * or from text, with string-to-type conversion reporting success as a bool.
 */
namespace OBDEREX.Desk.Common.Settings;

public interface ISetting<TType>
{
    public TType DefaultValue { get; set; }

    public TType Value { get; set; }

    public bool ConvertFromStringToType(string value, out TType convertedValue);

    public bool SetValue(TType value);

    public bool SetValue(string value);

    public bool SetDefaultValue(TType value);

    public bool SetDefaultValue(string value);

    public bool SetKey(string key);
}
