/*
 * Like the timestamp hook, but also passes which validation timestamp type is being added.
 */
namespace SBCAdES
{
    public delegate void TSBCAdESBeforeAddValidationTimestampEvent(object Sender, SBCMS.TElCMSSignature Signature, SBCMS.TSBCMSTimestampType TimestampType, SBTSPClient.TElCustomTSPClient TSPClient);

}
