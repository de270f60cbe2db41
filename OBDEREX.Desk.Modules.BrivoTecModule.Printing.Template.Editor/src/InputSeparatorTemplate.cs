/*
 * An empty Avalonia templated control whose look comes from styling.
 */
using Avalonia.Controls.Primitives;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor;

public class InputSeparatorTemplate : TemplatedControl
{
    public InputSeparatorTemplate()
    {
    }
}
