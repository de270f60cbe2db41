/*
 * Names three binding kinds for a property: text, selection or range.
 */
using System;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.ViewModels
{
    public enum PropetyToBindType
    {
        Text,
        Select,
        Range
    }
}
