/*
 * StringBuilder helpers that append a printer command followed by a blank line; AddCode takes the
 * command text from an IRawCode's PrintModel.
 */
using BRIVOTEC.Desktop.Common.Interfaces;
using System;
using System.Text;

namespace BRIVOTEC.Desktop.Common.Extensions
{
    internal static class PrinterExtensions
    {
        internal static void AddCommand(this StringBuilder builder, string command)
        {
            if (builder != null)
            {
                // A null builder is skipped silently, but a null or empty command throws,
                // including when PrintModel returns one.
                if (string.IsNullOrEmpty(command))
                    throw new ArgumentNullException(nameof(command));

                builder.AppendLine(value: command);
                builder.AppendLine(value: string.Empty);
            }
        }

        internal static void AddCode(this StringBuilder builder, IRawCode options)
        {
            if (options != null && builder != null)
            {
                builder.AddCommand(options.PrintModel());
            }
        }
    }
}
