/*
 * A Button subclass whose empty constructor adds nothing beyond the base Button.
 */
using Avalonia.Controls;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.Templates
{
    public class MyButton : Button
    {
        public MyButton()
        {
            
        }
    }
}
