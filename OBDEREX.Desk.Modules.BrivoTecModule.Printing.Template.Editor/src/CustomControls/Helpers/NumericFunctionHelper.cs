/*
 * Supplies delegates that convert between int or double and nullable decimal.
 */
using System;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.Helpers;

public static class NumericFunctionHelper
{
    public static Func<int, decimal?> IntToDecimal =>
        x => Convert.ToDecimal(x);

    public static Func<double, decimal?> DoubleToDecimal =>
        x => Convert.ToDecimal(x);

    /// <summary>
    /// A null input gives 0, and a fractional value rounds to the nearest even integer, so 2.5
    /// gives 2 and 3.5 gives 4.
    /// </summary>
    public static Func<decimal?, int> DecimalToInt =>
        x => Convert.ToInt32(x);

    public static Func<decimal?, double> DecimalToDouble =>
        x => Convert.ToDouble(x);
}
