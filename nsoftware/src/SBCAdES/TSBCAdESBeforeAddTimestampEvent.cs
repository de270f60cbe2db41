/*
 * Gives the handler the signature and the TSP client before a timestamp is added.
 */
namespace SBCAdES
{
    public delegate void TSBCAdESBeforeAddTimestampEvent(object Sender, SBCMS.TElCMSSignature Signature, SBTSPClient.TElCustomTSPClient TSPClient);

}
