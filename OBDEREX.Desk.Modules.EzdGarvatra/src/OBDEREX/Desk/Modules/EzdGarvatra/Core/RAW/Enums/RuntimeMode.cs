/*
 * Internal modes with explicit values 0 to 2, the same as the first three AddInModes values.
 */
namespace OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW.Enums;

internal enum RuntimeMode {
    DEFAULT = 0,
    PRINT = 1,
    PODPIS = 2,
}
