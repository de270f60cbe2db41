/*
 * Centres each line of the base white-space split within LineMaxLength, padding short lines on
 * both sides and cropping long ones around the middle.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.IO;

internal class CenterAlignWhiteSpaceTagSplitEntry : WhiteSpaceTagSplitEntry
{
    public CenterAlignWhiteSpaceTagSplitEntry(string tagValue) : base(tagValue, "C")
    {
    }

    protected override List<string> SetReplacement(string data)
    {
        var lines = base.SetReplacement(data);
        // With no width from the tag, the longest line sets it, and the width stays on this entry
        // for later calls.
        LineMaxLength ??= lines.Max(x => x.Length);

        return lines.Select(x =>
        {
            // Division truncates toward zero before Abs, so gaps of 5 and -5 both give 2; a
            // 5-character line at width 10 gets 2 spaces on the left and 3 on the right.
            var charToExpand = Math.Abs((LineMaxLength - x.Length).Value / 2);
            return x.Length > LineMaxLength ? Trim(x, charToExpand) : Expand(x, charToExpand);
        }
        ).ToList();
    }

    private string Trim(string line, int sideChars)
    {
        // An odd gap moves the start one further right, so the extra character is cut on the
        // left.
        var odd = (line.Length - LineMaxLength.Value) % 2;
        return line.Substring(sideChars + odd, LineMaxLength.Value);
    }

    private string Expand(string line, int sideChars)
    {
        var length = line.Length + sideChars;
        return line.PadLeft(length).PadRight(LineMaxLength.Value);
    }
}
