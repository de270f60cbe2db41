/*
 * Empty ContentControl subclass that adds no members, so it behaves exactly like ContentControl
 * but can be targeted by its own styles.
 */
using Avalonia;
using System.Reactive.Linq;
using ReactiveUI;
using ReactiveUI.Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.Templates
{
    public class EditorBorder : ContentControl
    {
    }

}
