/*
 * Looks up registered PDF security handlers and provides helpers for FieldMDP dictionaries,
 * content-stream matrices and fonts. The two Find functions scan the shared KnownSecurityHandlers
 * list under a read lock and return the metaclass of the first handler that fits, matching either
 * by name or by supported SubFilter format. The two Get functions try the name first and then the
 * SubFilter, build a new handler from the metaclass, and throw when nothing fits. The font helpers
 * map standard font names to an enumeration, look up glyph widths in packed range tables, and map
 * code points to glyph names through the GlyphNamesIdx and GlyphNamesStr pair.
 */
using System;
using System.Globalization;

using SBConstants;
using SBPDFCore;
using SBUtils;
using SBDialogUtils;
using SBStrUtils;
using SBX509;
using SBEncoding;
using SBEncodingCore;
using SBMath;
using SBCodePages;
using SBLists;
using SBMIME;
using SBPublicKeyCrypto;
using SBPublicKeyConst;
using SBPasswordUtils;
using SBPasswordGenerator;
using SBSymmetricCrypto;
using SBAttributeCollection;
using SBHashAlgorithmIdentifier;
using SBStringList;
using SBBaseClasses;
using SBRTLUtils;
using SBSharedResource;
using SBDateTime;
using SBPointerList;
using SBControlPoint;
using SBSessionServerBase;
using SBSessionSocket;
using SBRuleBase;
using SBClient;
using SBPolicy;
using SBPolicyRule;
using SBMessages;
using SBRecipient;
using SBSigningParams;
using SBHashFunctionParameters;
using SBKeyInfo;
using SBCryptoTools;
using SBPEStruct;
using SBPEModel;
using SBPasswordValidator;
using SBCertificate;
using SBCertStorage;
using SBCustomCertStorage;
using SBCertValidatorBase;
using SBDNUtils;
using SBPKCS11Base;
using SBWinCrypt;
using TypesInfo;
using SBCMSUtils;
using SBASN1Tree;
using SBWinCertStorage;
using SBDateTimeValidator;

namespace SBPDF
{
    public partial class __Global 
    {
        /// <summary>
        /// Glyph names, addressed by a code point minus the offset stored in the matching
        /// GlyphNamesIdx triple.
        /// </summary>
        internal static readonly string[] GlyphNamesStr;

/// <summary>
/// Flat triples of first code, range length and index offset, in ascending order of first code.
/// </summary>
internal static readonly ushort[] GlyphNamesIdx;

/// <summary>
/// Registered handler instances; each one is queried for its name, role and supported formats and
/// asked for its metaclass.
/// </summary>
internal static SBLists.ArrayList KnownSecurityHandlers;

/// <summary>
/// Readers acquire this with WaitToRead and release it with Done.
/// </summary>
internal static SBSharedResource.TElSharedResource KnownSecurityHandlersSynchronizer;

/// <summary>
/// Returns the metaclass of the first registered handler whose name equals Name and whose role
/// matches a requested flag. That means a signature handler when SignatureHandler is set, or an
/// encryption handler when EncryptionHandler is set. With both flags false nothing matches and null
/// is returned. The lock is released in finally even if a handler call throws.
/// </summary>
internal static TElPDFSecurityHandler.MetaClass FindSecurityHandlerClass(string Name, bool EncryptionHandler, bool SignatureHandler)
{
    TElPDFSecurityHandler.MetaClass Result = default(TElPDFSecurityHandler.MetaClass);
    int I = 0;
    KnownSecurityHandlersSynchronizer.WaitToRead();
    try
    {
        
        for (I = 0; I <= KnownSecurityHandlers.Count - 1; I++)
        {
            if ((SBUtils.__Global.CompareStr((KnownSecurityHandlers[I] as TElPDFSecurityHandler).GetName(), Name) == 0) && (((KnownSecurityHandlers[I] as TElPDFSecurityHandler).IsSignatureHandler() && SignatureHandler) || ((KnownSecurityHandlers[I] as TElPDFSecurityHandler).IsEncryptionHandler() && EncryptionHandler)))
            {
                Result = (KnownSecurityHandlers[I] as TElPDFSecurityHandler).GetMetaClass();
                break;
            }
            
        }
    }
    finally
    {
    	KnownSecurityHandlersSynchronizer.Done();
    }
    return Result;
}

/// <summary>
/// Runs the same locked scan but ignores names, asking each handler whether it supports SubFilter
/// as a signature or encryption format according to the flags. The first hit wins, so list order
/// decides between handlers that claim the same format.
/// </summary>
internal static TElPDFSecurityHandler.MetaClass FindSecurityHandlerClassBySubFilter(string SubFilter, bool EncryptionHandler, bool SignatureHandler)
{
    TElPDFSecurityHandler.MetaClass Result = default(TElPDFSecurityHandler.MetaClass);
    int I = 0;
    KnownSecurityHandlersSynchronizer.WaitToRead();
    try
    {
        
        for (I = 0; I <= KnownSecurityHandlers.Count - 1; I++)
        {
            if ((SignatureHandler && (KnownSecurityHandlers[I] as TElPDFSecurityHandler).IsSignatureFormatSupported(SubFilter)) || (EncryptionHandler && (KnownSecurityHandlers[I] as TElPDFSecurityHandler).IsEncryptionFormatSupported(SubFilter)))
            {
                Result = (KnownSecurityHandlers[I] as TElPDFSecurityHandler).GetMetaClass();
                break;
            }
            
        }
    }
    finally
    {
    	KnownSecurityHandlersSynchronizer.Done();
    }
    return Result;
}

/// <summary>
/// Looks for an encryption handler by Name first, then by SubFilterName, but only when that is
/// non-empty; a null SubFilterName counts as empty. On a hit it returns a new instance made by the
/// metaclass; otherwise it throws EElPDFError with code 721154.
/// </summary>
internal static TElPDFSecurityHandler GetEncryptionSecurityHandler(string Name, string SubFilterName = "")
{
    TElPDFSecurityHandler.MetaClass HandlerClass = FindSecurityHandlerClass(Name, true, false);
    TElPDFSecurityHandler Result;
    if (HandlerClass != null)
    {
        Result = (HandlerClass.@new() as TElPDFSecurityHandler);
    }
    else
    {
        if ((SubFilterName != null ? SubFilterName.Length : 0) > 0)
        {
            HandlerClass = FindSecurityHandlerClassBySubFilter(SubFilterName, true, false);
        }
        if (HandlerClass != null)
        {
            Result = (HandlerClass.@new() as TElPDFSecurityHandler);
        }
        else
        {
            throw new SBPDFCore.EElPDFError(721154, "Security handler not found");
        }
    }
    return Result;
}

/// <summary>
/// Mirrors GetEncryptionSecurityHandler for signature handlers, with the same fallback order and
/// the same error when neither lookup succeeds.
/// </summary>
internal static TElPDFSecurityHandler GetSignatureSecurityHandler(string Name, string SubFilterName = "")
{
    TElPDFSecurityHandler.MetaClass HandlerClass = FindSecurityHandlerClass(Name, false, true);
    TElPDFSecurityHandler Result;
    if (HandlerClass != null)
    {
        Result = (HandlerClass.@new() as TElPDFSecurityHandler);
    }
    else
    {
        if ((SubFilterName != null ? SubFilterName.Length : 0) > 0)
        {
            HandlerClass = FindSecurityHandlerClassBySubFilter(SubFilterName, false, true);
        }
        if (HandlerClass != null)
        {
            Result = (HandlerClass.@new() as TElPDFSecurityHandler);
        }
        else
        {
            throw new SBPDFCore.EElPDFError(721154, "Security handler not found");
        }
    }
    return Result;
}

/// <summary>
/// Writes Action as All for 1, Include for 2 and Exclude for 3, the reverse of the mapping in
/// TElPDFSigRefEntry.LoadFromDictionary. Any other code, such as the default 255, adds no Action
/// entry.
/// </summary>
internal static void AddFieldMDPActionToDictionary(SBPDFCore.TElPDFDictionary Dict, short Action)
{
    if (Action == 2)
    {
        SBPDFCore.__Global.AddNameObjectToDictionary(Dict, "Action", "Include");
    }
    else
    {
        if (Action == 3)
        {
            SBPDFCore.__Global.AddNameObjectToDictionary(Dict, "Action", "Exclude");
        }
        else
        {
            if (Action == 1)
            {
                SBPDFCore.__Global.AddNameObjectToDictionary(Dict, "Action", "All");
            }
        }
    }
}

/// <summary>
/// An empty list adds no Fields entry at all. Otherwise every name is converted with
/// EncodeTextString and stored as a binary string in a single array, in list order.
/// </summary>
internal static void AddFieldMDPFieldsToDictionary(TElPDFDocument Doc, SBPDFCore.TElPDFDictionary Dict, SBStringList.TElStringList Fields)
{
    SBPDFCore.TElPDFArray FieldsArray = default(SBPDFCore.TElPDFArray);
    int I = 0;
    if (Fields.Count == 0)
    {
        return;
    }
    FieldsArray = new SBPDFCore.TElPDFArray(Doc.PDFFile);
    for (I = 0; I <= Fields.Count - 1; I++)
    {
        SBPDFCore.__Global.AddStringObjectToArray(FieldsArray, SBPDFCore.__Global.EncodeTextString(Fields[I]), SBPDFCore.TPDFStringEncoding.seBinary);
    }
    FieldsArray.Render = true;
    Dict.Add(SBUtils.__Global.BytesOfString("Fields"), FieldsArray);
}

/// <summary>
/// Single-name form that always adds a one-element Fields array, even for an empty name.
/// </summary>
internal static void AddFieldMDPFieldsToDictionary(TElPDFDocument Doc, SBPDFCore.TElPDFDictionary Dict, string Field)
{
    SBPDFCore.TElPDFArray FieldsArray = new SBPDFCore.TElPDFArray(Doc.PDFFile);
    SBPDFCore.__Global.AddStringObjectToArray(FieldsArray, SBPDFCore.__Global.EncodeTextString(Field), SBPDFCore.TPDFStringEncoding.seBinary);
    FieldsArray.Render = true;
    Dict.Add(SBUtils.__Global.BytesOfString("Fields"), FieldsArray);
}

/// <summary>
/// Produces the six operands of a matrix that scales by SizeX and SizeY and translates by X and Y.
/// The F format takes its digit count from NumberDecimalDigits and its separator from FmtInfo, so
/// the output uses a dot and two decimals whatever the current culture. For example, 100, 50, 10.5
/// and 20 give 100.00 0 0 50.00 10.50 20.00.
/// </summary>
internal static string FormatTransformationMatrix(double SizeX, double SizeY, double X, double Y)
{
    System.Globalization.NumberFormatInfo FmtInfo = new System.Globalization.NumberFormatInfo();
    FmtInfo.NumberDecimalSeparator = ".";
    FmtInfo.NumberDecimalDigits = 2;
    string Result = string.Format(FmtInfo, "{0:F} 0 0 {1:F} {2:F} {3:F}", SizeX, SizeY, X, Y);
    return Result;
}

/// <summary>
/// Maps a font name to one of the standard Type 1 fonts by exact, case-sensitive string comparison.
/// Arial, Arial,Bold, Arial,Italic and Arial,BoldItalic map to the matching Helvetica variants. Any
/// other name, including a listed name with different case, gives psfUnknown.
/// </summary>
internal static TSBPDFStandardType1Font GetPDFStandardType1Font(string Font)
{
    TSBPDFStandardType1Font Result = default(TSBPDFStandardType1Font);
    if ((Font == "Helvetica") || (Font == "Arial"))
    {
        Result = TSBPDFStandardType1Font.psfHelvetica;
    }
    else
    {
        if (Font == "Times-Roman")
        {
            Result = TSBPDFStandardType1Font.psfTimesRoman;
        }
        else
        {
            if (Font == "Courier")
            {
                Result = TSBPDFStandardType1Font.psfCourier;
            }
            else
            {
                if ((Font == "Helvetica-Bold") || (Font == "Arial,Bold"))
                {
                    Result = TSBPDFStandardType1Font.psfHelveticaBold;
                }
                else
                {
                    if (Font == "Times-Bold")
                    {
                        Result = TSBPDFStandardType1Font.psfTimesBold;
                    }
                    else
                    {
                        if (Font == "Courier-Bold")
                        {
                            Result = TSBPDFStandardType1Font.psfCourierBold;
                        }
                        else
                        {
                            if ((Font == "Helvetica-Oblique") || (Font == "Arial,Italic"))
                            {
                                Result = TSBPDFStandardType1Font.psfHelveticaOblique;
                            }
                            else
                            {
                                if (Font == "Times-Italic")
                                {
                                    Result = TSBPDFStandardType1Font.psfTimesItalic;
                                }
                                else
                                {
                                    if (Font == "Courier-Oblique")
                                    {
                                        Result = TSBPDFStandardType1Font.psfCourierOblique;
                                    }
                                    else
                                    {
                                        if ((Font == "Helvetica-BoldOblique") || (Font == "Arial,BoldItalic"))
                                        {
                                            Result = TSBPDFStandardType1Font.psfHelveticaBoldOblique;
                                        }
                                        else
                                        {
                                            if (Font == "Times-BoldItalic")
                                            {
                                                Result = TSBPDFStandardType1Font.psfTimesBoldItalic;
                                            }
                                            else
                                            {
                                                if (Font == "Courier-BoldOblique")
                                                {
                                                    Result = TSBPDFStandardType1Font.psfCourierBoldOblique;
                                                }
                                                else
                                                {
                                                    if (Font == "Symbol")
                                                    {
                                                        Result = TSBPDFStandardType1Font.psfSymbol;
                                                    }
                                                    else
                                                    {
                                                        if (Font == "ZapfDingbats")
                                                        {
                                                            Result = TSBPDFStandardType1Font.psfZapfDingbats;
                                                        }
                                                        else
                                                        {
                                                            Result = TSBPDFStandardType1Font.psfUnknown;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
    return Result;
}

/// <summary>
/// WidthsData holds a default width at index 0, followed by runs laid out as start code, end code,
/// then one width for each code from start to end. Runs must be in ascending order, because the
/// loop stops at the first run whose start exceeds UCS. A null or empty table returns 0. A code
/// that falls in no run, or whose width index lies past the array, returns the default width.
/// </summary>
internal static ushort GetFontGlyphWidth(ushort[] WidthsData, uint UCS)
{
    ushort Result = default(ushort);
    int i = 0;
    int i2 = 0;
    if ((WidthsData != null ? WidthsData.Length : 0) == 0)
    {
        Result = 0;
        return Result;
    }
    // Each run takes end minus start plus 3 slots, which is the step to the next run's start. With
    // {500, 65, 67, 600, 610, 620, 100, 100, 700}, the runs begin at indexes 1 and 6.
    for (i = 1; (i + 1) < (WidthsData != null ? WidthsData.Length : 0); i += (WidthsData[i + 1] - WidthsData[i]) + 3)
    {
        if (UCS < WidthsData[i])
        {
            break;
        }
        if (UCS <= WidthsData[i + 1])
        {
            // The width index is the run's first width slot plus the code's position within the
            // run. In the example, UCS 66 gives 1 + 66 - 65 + 2 = 4, so the width is 610. UCS 80
            // passes the first run and stops before the second, giving the default 500.
            i2 = i + (int)UCS - WidthsData[i] + 2;
            if (i2 >= (WidthsData != null ? WidthsData.Length : 0))
            {
                break;
            }
            Result = WidthsData[i2];
            return Result;
        }
        
    }
    Result = WidthsData[0];
    return Result;
}

/// <summary>
/// Scans the GlyphNamesIdx triples in order. A triple (first, count, offset) covers codes first
/// through first + count - 1, and a covered code's name is GlyphNamesStr[UCS - offset]; for
/// example, with (65, 3, 60), code 66 reads index 6. A code that lies below the next triple's first
/// value, or past all triples, returns the empty string.
/// </summary>
internal static string GetGlyphNameByUCS(int UCS)
{
    string Result = "";
    int i = 0;
    int i2 = 0;
    int n = 0;
    // Integer division drops any incomplete trailing triple.
    n = (GlyphNamesIdx != null ? GlyphNamesIdx.Length : 0) / 3;
    for (i = 0; i <= n - 1; i++)
    {
        if (GlyphNamesIdx[i * 3] > (uint)UCS)
        {
            return Result;
        }
        if (UCS < GlyphNamesIdx[i * 3] + GlyphNamesIdx[(i * 3) + 1])
        {
            i2 = UCS - GlyphNamesIdx[(i * 3) + 2];
            Result = GlyphNamesStr[i2];
            return Result;
        }
        
    }
    return Result;
}
    }
}

namespace SBPDFCore
{
    /// <summary>
    /// Base PDF exception whose constructors forward the error code, an optional supplementary
    /// code, and a message or a format with up to four parameters unchanged to EZalreNoError.
    /// </summary>
    public class EElPDFError : SBBaseClasses.EZalreNoError
    {
        public EElPDFError(int AErrorCode, string AMessage) : base(AErrorCode, AMessage) { }

public EElPDFError(int AErrorCode, int ASupplErrorCode, string AMessage) : base(AErrorCode, ASupplErrorCode, AMessage) { }

public EElPDFError(int AErrorCode, string AMessageFormat, string Param1) : base(AErrorCode, AMessageFormat, Param1) { }

public EElPDFError(int AErrorCode, string AMessageFormat, int Param1) : base(AErrorCode, AMessageFormat, Param1) { }

public EElPDFError(int AErrorCode, string AMessageFormat, int Param1, int Param2) : base(AErrorCode, AMessageFormat, Param1, Param2) { }

public EElPDFError(int AErrorCode, string AMessageFormat, int Param1, int Param2, int Param3, int Param4) : base(AErrorCode, AMessageFormat, Param1, Param2, Param3, Param4) { }

public EElPDFError(int AErrorCode, int ASupplErrorCode, string AMessageFormat, int Param1) : base(AErrorCode, ASupplErrorCode, AMessageFormat, Param1) { }

public EElPDFError(int AErrorCode, int ASupplErrorCode, string AMessageFormat, int Param1, string Param2) : base(AErrorCode, ASupplErrorCode, AMessageFormat, Param1, Param2) { }
    }
}

namespace SBPDF
{
    /// <summary>
    /// Derives from EElPDFError; each constructor passes its arguments to the base constructor with
    /// the same parameter list.
    /// </summary>
    public class EElPDFSecurityHandlerError : SBPDFCore.EElPDFError
    {
        public EElPDFSecurityHandlerError(int AErrorCode, string AMessage) : base(AErrorCode, AMessage) { }

public EElPDFSecurityHandlerError(int AErrorCode, int ASupplErrorCode, string AMessage) : base(AErrorCode, ASupplErrorCode, AMessage) { }

public EElPDFSecurityHandlerError(int AErrorCode, string AMessageFormat, string Param1) : base(AErrorCode, AMessageFormat, Param1) { }

public EElPDFSecurityHandlerError(int AErrorCode, string AMessageFormat, int Param1) : base(AErrorCode, AMessageFormat, Param1) { }

public EElPDFSecurityHandlerError(int AErrorCode, int ASupplErrorCode, string AMessageFormat, int Param1) : base(AErrorCode, ASupplErrorCode, AMessageFormat, Param1) { }

public EElPDFSecurityHandlerError(int AErrorCode, int ASupplErrorCode, string AMessageFormat, int Param1, string Param2) : base(AErrorCode, ASupplErrorCode, AMessageFormat, Param1, Param2) { }
    }
}
