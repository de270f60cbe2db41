/*
 * Lists the operating system kinds, with Unknown as the default zero value.
 */
namespace OsSystemApi.Common;

public enum SystemType
{
    Unknown,
    Osx,
    Windows,
    Linux,
    FreeBSD
}
