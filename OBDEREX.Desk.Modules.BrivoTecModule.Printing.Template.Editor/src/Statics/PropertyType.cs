using System;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.Statics
{
    /// <summary>
    /// Type names of the options to use when splitting the columns. The numbers indicate the order by which options are sorted.
    /// </summary>
    public enum PropertyType
    {
        /// <summary>
        /// Values are implicit, 0 to 3, so inserting or reordering members shifts them.
        /// </summary>
        Separator,
        ParametersWithStaticValues,
        ParametersWithDynamicValues,
        ParametersWithRangeValues
    }
}
