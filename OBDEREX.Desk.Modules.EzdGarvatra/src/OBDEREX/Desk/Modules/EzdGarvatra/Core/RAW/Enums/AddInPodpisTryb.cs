/*
 * Lists signature formats. UNKNOWN is 0, so an unset value reads as UNKNOWN.
 */
namespace OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW.Enums;

public enum AddInPodpisTryb {
    UNKNOWN,
    XADES_ENVELOPED,
    XADES_ENVELOPING,
    XADES_ENVELOPING_COSIG,
    XADES_DETACHED,
    XADES_DETACHED_COSIG,
    PADES,
    XADES_ZIPX_ENVELOPED,
    XADES_ZIPX_ENVELOPING
}
