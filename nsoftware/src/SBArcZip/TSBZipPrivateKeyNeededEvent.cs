namespace SBArcZip
{
    /// <summary>
    /// Handler sets Certificate to the certificate, with its private key, that decrypts the entry.
    /// </summary>
    public delegate void TSBZipPrivateKeyNeededEvent(object Sender, object Param, ref SBX509.TElX509Certificate Certificate);
}
