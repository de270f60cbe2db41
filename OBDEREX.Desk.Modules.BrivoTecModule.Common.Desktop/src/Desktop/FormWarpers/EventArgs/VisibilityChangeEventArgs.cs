using System;
using System.Diagnostics.CodeAnalysis;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.FormWarpers.EventArgs
{
    /// <summary>
    /// Argumenty zdarzenia zmiany widoczności kontrolki
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class VisibilityChangeEventArgs : System.EventArgs
    {
        /// <summary>
        /// The new visibility the event reports.
        /// </summary>
        public bool Visible { get; set; }
    }
}
