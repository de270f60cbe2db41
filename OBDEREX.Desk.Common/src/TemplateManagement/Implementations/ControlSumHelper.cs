/*
 * Computes MD5 checksums of files as lowercase hex strings and compares two files by them, given
 * either FileInfo objects or path strings.
 */
using System;
using System.IO;
using System.Security.Cryptography;

namespace OBDEREX.Desk.Common.TemplateManagement.Implementations;

public static class ControlSumHelper
{
    public static string GetControlSum(this FileInfo info)
    {
        if (info.Exists)
        {
            using var md5 = MD5.Create();
            using var stream = info.OpenRead();
            // The hex string has its dashes removed, so each checksum is 32 lowercase hex
            // characters.
            return BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", "").ToLower();
        }

        // A missing file throws FileNotFoundException carrying only the file name, not the full
        // path.
        throw new FileNotFoundException(info.Name);
    }

    public static string GetControlSum(this string file)
    {
        return new FileInfo(file).GetControlSum();
    }

    /// <summary>
    /// Both files are read in full; if either is missing the comparison throws instead of returning
    /// false.
    /// </summary>
    public static bool CompareControlSum(FileInfo info1, FileInfo info2)
    {
        var controlSum1 = info1.GetControlSum();
        var controlSum2 = info2.GetControlSum();

        return controlSum1.Equals(controlSum2);
    }

    public static bool CompareControlSum(string file1, string file2)
    {
        var controlSum1 = file1.GetControlSum();
        var controlSum2 = file2.GetControlSum();

        return controlSum1.Equals(controlSum2);
    }
}
