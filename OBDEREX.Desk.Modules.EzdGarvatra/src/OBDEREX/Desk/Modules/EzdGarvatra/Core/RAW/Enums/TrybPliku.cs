/*
 * Integer file modes: EDYCJA is 0, while ODCZYT and POROWNYWANIE share the value 1 and can't be
 * told apart by value.
 */
namespace OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW.Enums;

internal static class TrybPliku {
    internal const int EDYCJA = 0;
    internal const int ODCZYT = 0x1;
    internal const int POROWNYWANIE = 0x1;
}
