/*
 * Code-behind for an Avalonia user control whose layout comes from its markup.
 */
using Avalonia.Controls;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Views.MetaTagi
{
    public partial class WyborMetaTagu : UserControl
    {
        public WyborMetaTagu()
        {
            // Builds the markup-defined content; anything touching child controls must come after.
            InitializeComponent();
        }
    }
}
