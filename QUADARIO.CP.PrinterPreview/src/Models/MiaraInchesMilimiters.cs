/*
 * Holds one length as inches, millimetres and pixels, with change notifications. Only Pixels is
 * derived: the constructor subscribes to Inches and writes Inches × 96 into Pixels, so 2 inches
 * gives 192. Milimeters is set on its own and is never recalculated from the other two.
 */
using ReactiveUI;
using System.Reactive.Linq;

namespace QUADARIO.CP.PrinterPreview.Models
{
    public class MiaraInchesMilimiters : ReactiveUI.ReactiveObject
    {
        public MiaraInchesMilimiters()
        {
            this.WhenAnyValue(x => x.Inches)
                .Select(x => x * 96)
                .BindTo(this, x => x.Pixels);
        }

        private double _inches, _milimeters, _pixels;

        public double Inches
        {
            get => _inches;
            set =>  this.RaiseAndSetIfChanged(ref _inches, value);
        }

        public double Milimeters
        {
            get => _milimeters;
            set => this.RaiseAndSetIfChanged(ref _milimeters, value);
        }

        public double Pixels
        {
            get => _pixels;
            set => this.RaiseAndSetIfChanged(ref _pixels, value);
        }
    }
}
