namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.IO;

/// <summary>
/// Line-length tags marked "[R]" (right alignment).
/// </summary>
public abstract class RightAlignLineLengthTagTextSplitStrategy : LineLengthTagTextSplitStrategy
{
    protected const string RightSuffix = @"(\[){1}R(\]){1}";
}
