/*
 * Lists six comparison choices: four text-position matches and two flag checks.
 */
namespace OBDEREX.Desk.Modules.BrivoTecModule.Helpers;
public enum ComparisonMethod
{
    StartsWith,
    Contains,
    EndsWith,
    Equals,
    HasFlagHidden,
    HasFlagSystem
}
