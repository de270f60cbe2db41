/// <summary>
/// Nine untyped get/set slots: four int, three string, one bool and one byte array. The slots carry
/// no meaning of their own, so callers and implementers must agree on which slot holds what.
/// </summary>
public interface IValueAccessor
{
    int GetIntValue1();
    void SetIntValue1(int Value);
    int GetIntValue2();
    void SetIntValue2(int Value);
    int GetIntValue3();
    void SetIntValue3(int Value);
    int GetIntValue4();
    void SetIntValue4(int Value);
    string GetStringValue1();
    void SetStringValue1(string Value);
    string GetStringValue2();
    void SetStringValue2(string Value);
    string GetStringValue3();
    void SetStringValue3(string Value);
    bool GetBoolValue();
    void SetBoolValue(bool Value);
    byte[] GetBytesValue();
    void SetBytesValue(byte[] Value);
}
