/*
 * Signature form: unknown (0, the default), simple (1) or extended (2).
 */
namespace SBASiCContainer
{
    public enum TSBASiCSignatureForm
    {
       	asfUnknown = 0,
       	asfSimple = 1,
       	asfExtended = 2,
    }
}
