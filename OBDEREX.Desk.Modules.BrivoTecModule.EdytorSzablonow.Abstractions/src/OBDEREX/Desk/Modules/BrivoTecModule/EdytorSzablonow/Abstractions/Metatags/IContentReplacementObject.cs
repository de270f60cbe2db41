/*
 * Declares a replacement entry as a name, a value and a required flag, all settable.
 */
namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.Metatags;

public interface IContentReplacementObject
{
    string ReplacementName { get; set; }
    string ReplacementValue { get; set; }
    bool Required { get; set; }
}
