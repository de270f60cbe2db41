/*
 * Holds the optional [L] suffix pattern for left-aligned line-length strategies.
 */
namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.IO;

public abstract class LeftAlignLineLengthTagTextSplitStrategy : LineLengthTagTextSplitStrategy
{
    protected const string LeftSuffix = @"((\[){1}L(\]){1}){0,1}";
}
