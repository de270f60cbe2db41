/// <summary>
/// XML decryption callbacks. The handler may cancel when information is needed, receives external
/// data bytes, and returns externally decrypted output through Data.
/// </summary>
public interface IXmlDecryptorEvents
{
    void FireError(int ErrorCode, string Description);
    void FireDecryptionInfoNeeded(bool[] CancelDecryption);
    void FireSaveExternalData(byte[] ExternalData);
    void FireExternalDecrypt(string OperationId, string Algorithm, string Pars, string EncryptedData, string[] Data);
    void FireNotification(string EventID, string EventParam);
}
