/*
 * Reports a CMS timestamp and whether its signature is valid.
 */
namespace SBCAdES
{
    public delegate void TSBCAdESTimestampValidationResultEvent(object Sender, SBCMS.TElCMSTimestamp Timestamp, bool SignatureValid);
}
