using System;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Common.Helpers;

/// <summary>
/// Converters for binding the views' decimal inputs to int / double properties. The Kreator views
/// (027) name it in this namespace; 030 has the same helper under its own namespace.
/// </summary>
public static class NumericFunctionHelper
{
    public static Func<int, decimal?> IntToDecimal =>
        x => Convert.ToDecimal(x);

    public static Func<double, decimal?> DoubleToDecimal =>
        x => Convert.ToDecimal(x);

    public static Func<decimal?, int> DecimalToInt =>
        x => Convert.ToInt32(x);

    public static Func<decimal?, double> DecimalToDouble =>
        x => Convert.ToDouble(x);
}
