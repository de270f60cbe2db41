namespace SBArcZip
{
    /// <summary>
    /// Host attaches the private key for Certificate.
    /// </summary>
    public delegate void TSBZipPrivateKeyNeededEvent(object Sender, object Param, SBX509.TElX509Certificate Certificate);
}
