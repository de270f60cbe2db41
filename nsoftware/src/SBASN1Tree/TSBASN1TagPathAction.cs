/*
 * The handler's answer: continue (0, the default), skip (1) or terminate (2).
 */
namespace SBASN1Tree
{
    public enum TSBASN1TagPathAction
    {
        tpaContinue = 0,
        tpaSkip = 1,
        tpaTerminate = 2,
    }
}
