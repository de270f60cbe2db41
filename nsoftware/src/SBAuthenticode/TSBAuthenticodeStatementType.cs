/*
 * Statement type: unknown (0, the default), individual (1) or commercial (2).
 */
namespace SBAuthenticode
{
    public enum TSBAuthenticodeStatementType
    {
       	acsUnknown = 0,
       	acsIndividual = 1,
       	acsCommercial = 2,
    }
}
