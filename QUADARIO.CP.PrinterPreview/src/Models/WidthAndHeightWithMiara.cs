/*
 * Pairs two length objects as a label's width and height, with change notifications.
 */
using System;
using ReactiveUI;

namespace QUADARIO.CP.PrinterPreview.Models
{
    public class WidthAndHeightWithMiara : ReactiveUI.ReactiveObject
    {
        private MiaraInchesMilimiters _width;
        private MiaraInchesMilimiters _height;

        public MiaraInchesMilimiters Width
        {
            get => _width;
            set => this.RaiseAndSetIfChanged(ref _width, value);
        }

        public MiaraInchesMilimiters Height
        {
            get => _height;
            set => this.RaiseAndSetIfChanged(ref _height, value);
        }

        /// <summary>
        /// Formats both inch values with the invariant culture, so 4 and 6.5 give "4x6.5" in any
        /// locale. Width and Height must both be set before this is called.
        /// </summary>
        public override string ToString()
        {
            return FormattableString.Invariant($"{this.Width.Inches}x{this.Height.Inches}");
        }
    }
}
