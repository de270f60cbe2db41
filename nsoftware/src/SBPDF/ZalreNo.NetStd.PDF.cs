/*
 * Holds the data objects used for PDF signature handling and converts them to and from PDF
 * dictionaries. TElPDFSigRefEntry reads a signature reference dictionary in LoadFromDictionary,
 * mapping its TransformMethod, DigestMethod and FieldMDP Action names onto small integer codes.
 * Its CreateDict writes those codes back as names, together with DocMDP or FieldMDP parameters, a
 * digest location array and a digest value string. TElPDFBuildProperties bundles four build-data
 * parts and serializes only the non-empty ones. TSignatureSortFunc orders signatures by where
 * their objects sat in the source file, and the remaining classes hold counts, strings or owned
 * handler lists that their Destroy methods release.
 */
using System;
using System.Collections.Generic;
using System.Text;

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
using SBDateTime;
using SBRTLUtils;
using SBSharedResource;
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

namespace SBPDF {
    using SBPDFTypes;
    using SBPDF;
    using TypesInfo;

    /* TElPDFLegalContentAttestation */
    public class TElPDFLegalContentAttestation : SBBaseClasses.TSBDisposableBase {
        protected internal int FJavascriptActions;

protected internal int FLaunchActions;

protected internal int FURIActions;

protected internal int FMovieActions;

protected internal int FSoundActions;

protected internal int FHideAnnotationActions;

protected internal int FGoToRemoteActions;

protected internal int FAlternateImages;

protected internal int FExternalStreams;

protected internal int FTrueTypeFonts;

protected internal int FExternalRefXObjects;

protected internal int FExternalOPIDicts;

protected internal int FNonEmbeddedFonts;

protected internal int FDevDepGSOP;

protected internal int FDevDepGSHT;

protected internal int FDevDepGSTR;

protected internal int FDevDepGSUCR;

protected internal int FDevDepGSBG;

protected internal int FDevDepGSFL;

protected internal int FAnnotations;

protected internal bool FOptionalContent;

protected internal string FAttestation;

protected internal bool FInclude;

/// <summary>
/// Every counter starts at -1 rather than 0, the optional-content and include flags start false,
/// and the attestation text starts empty.
/// </summary>
public TElPDFLegalContentAttestation() : base() {
    FJavascriptActions = -1;
    FLaunchActions = -1;
    FURIActions = -1;
    FMovieActions = -1;
    FSoundActions = -1;
    FHideAnnotationActions = -1;
    FGoToRemoteActions = -1;
    FAlternateImages = -1;
    FExternalStreams = -1;
    FTrueTypeFonts = -1;
    FExternalRefXObjects = -1;
    FExternalOPIDicts = -1;
    FNonEmbeddedFonts = -1;
    FDevDepGSOP = -1;
    FDevDepGSHT = -1;
    FDevDepGSTR = -1;
    FDevDepGSUCR = -1;
    FDevDepGSBG = -1;
    FDevDepGSFL = -1;
    FAnnotations = -1;
    FOptionalContent = false;
    FAttestation = SBStrUtils.__Global.EmptyString;
    FInclude = false;
}

/// <summary>
/// Only the attestation string needs releasing before the base teardown; the integer and bool
/// fields hold no resources.
/// </summary>
public override void Destroy() {
    SBUtils.__Global.ReleaseString(ref FAttestation);
    base.Destroy();
}
    }

    /* EElPDFDocumentError */
    public class EElPDFDocumentError : SBPDFCore.EElPDFError {
        /// <summary>
        /// Both constructors pass the error code and the message, or a format plus one string
        /// parameter, unchanged to EElPDFError.
        /// </summary>
        public EElPDFDocumentError(int AErrorCode, string AMessage) : base(AErrorCode, AMessage) { }

public EElPDFDocumentError(int AErrorCode, string AMessageFormat, string Param1) : base(AErrorCode, AMessageFormat, Param1) { }
    }
}

namespace SBPDF {
    using SBPDFTypes;
    using SBPDF;
    using SBPDFCore;

    /* TSignatureSortFunc */
    internal class TSignatureSortFunc : System.Collections.IComparer {
        /// <summary>
        /// Orders signatures by the OrigOffset of their PDF objects in ascending order, so an
        /// object placed earlier in the source file sorts first. The same reference returns 0
        /// without touching either object. Otherwise the result is the offset difference narrowed
        /// to int: offsets 1200 and 800 give 400, so the second signature sorts first.
        /// </summary>
        public int Compare(object X, object Y) {
    TElPDFSignature First = default(TElPDFSignature);
    TElPDFSignature Second = default(TElPDFSignature);
    if (X == Y)
    {
        return 0;
    }
    First = X as TElPDFSignature;
    Second = Y as TElPDFSignature;
    return (int)(First.PDFObject.OrigOffset - Second.PDFObject.OrigOffset);
}
    }

    /* TElPDFSigRefEntry */
    public class TElPDFSigRefEntry : SBBaseClasses.TSBDisposableBase {
        protected internal short FDocMDPAccessPermissions;

/// <summary>
/// Owned by the entry and freed in Destroy.
/// </summary>
protected internal TElPDFURProperties FProperties;

/// <summary>
/// Digest method code. LoadFromDictionary sets 1 for MD5, 2 for SHA1 and 255 for any other name,
/// while CreateDict writes SHA1 for every code except 1.
/// </summary>
protected internal short FDigestMethod;

/// <summary>
/// Transform method code: 1 is DocMDP, 2 is UR, 3 is FieldMDP, 4 is Identity, 5 is UR3 and 255 is
/// an unrecognized or absent name.
/// </summary>
protected internal short FTransformMethod;

protected internal bool FValid;

/// <summary>
/// Target of the Data entry. CreateDict writes a reference to its indirect parent and falls back to
/// the document catalog's parent when there is none.
/// </summary>
protected internal SBPDFCore.TElPDFObject FData;

protected internal byte[] FDigestValue;

/// <summary>
/// Read from a two-element DigestLocation array, only for DocMDP and FieldMDP entries. Otherwise
/// this and FDigestSize keep their prior values, which are 0 after construction.
/// </summary>
protected internal int FDigestOffset;

protected internal int FDigestSize;

/// <summary>
/// DocMDP P value, defaulting to 2 both in the constructor and when a loaded TransformParams lacks
/// it.
/// </summary>
protected internal int FP;

/// <summary>
/// Version written as V in TransformParams; when it is null or empty, CreateDict writes 1.2
/// instead.
/// </summary>
protected internal string FV;

/// <summary>
/// FieldMDP action code: 1 is All, 2 is Include, 3 is Exclude, and 255 covers other names and is
/// the constructor default. AddFieldMDPActionToDictionary writes 255 as no Action entry at all.
/// </summary>
protected internal short FAction;

/// <summary>
/// Field names for FieldMDP; the list is owned by the entry and freed in Destroy.
/// </summary>
protected internal SBStringList.TElStringList FFields;

/// <summary>
/// Builds a fresh SigRef dictionary for Doc from the current codes. The Data reference points to
/// FData's indirect parent when it has one, otherwise to the catalog's indirect parent. If neither
/// exists, no Data entry is written.
/// </summary>
protected internal SBPDFCore.TElPDFDictionary CreateDict(TElPDFDocument Doc) {
    SBPDFCore.TElPDFDictionary Result = default(SBPDFCore.TElPDFDictionary);
    SBPDFCore.TElPDFIndirect dictIndirect = default(SBPDFCore.TElPDFIndirect);
    SBPDFCore.TElPDFIndirect dataIndirect = default(SBPDFCore.TElPDFIndirect);
    SBPDFCore.TElPDFIndirect TransformParamsIndirect = default(SBPDFCore.TElPDFIndirect);
    SBPDFCore.TElPDFDictionary TransformParams = default(SBPDFCore.TElPDFDictionary);
    SBPDFCore.TElPDFArray Location = default(SBPDFCore.TElPDFArray);
    SBPDFCore.TElPDFString Value = default(SBPDFCore.TElPDFString);
    int Num = 0;
    int Gen = 0;
    SBPDFCore.TElPDFDictionary Catalog = default(SBPDFCore.TElPDFDictionary);
    Catalog = Doc.GetDocumentCatalog();
    if (((Catalog != null) && Catalog.Parent is SBPDFCore.TElPDFIndirect))
    {
        dictIndirect = (SBPDFCore.TElPDFIndirect)(Catalog.Parent as SBPDFCore.TElPDFIndirect);
    }
    else
    {
        dictIndirect = null;
    }
    if (FData != null)
    {
        if ((FData.Parent is SBPDFCore.TElPDFIndirect))
        {
            dataIndirect = (FData.Parent as SBPDFCore.TElPDFIndirect);
        }
        else
        {
            dataIndirect = null;
        }
        if (dataIndirect == null)
        {
            dataIndirect = dictIndirect;
        }
    }
    else
    {
        dataIndirect = dictIndirect;
    }
    string digestMethodName = default(string);
    Result = new SBPDFCore.TElPDFDictionary(Doc.PDFFile);
    SBPDFCore.__Global.AddNameObjectToDictionary(Result, "Type", "SigRef");
    // DocMDP puts TransformParams inline with P and V. FieldMDP, below, stores its TransformParams
    // as a new indirect object and links it by reference. UR, UR3 and Identity get only the
    // TransformMethod name, and any other code, including 255, writes no TransformMethod at all.
    if ((FTransformMethod == 1))
    {
        SBPDFCore.__Global.AddNameObjectToDictionary(Result, "TransformMethod", "DocMDP");
        TransformParams = new SBPDFCore.TElPDFDictionary(Doc.PDFFile);
        SBPDFCore.__Global.AddNameObjectToDictionary(TransformParams, "Type", "TransformParams");
        SBPDFCore.__Global.AddIntObjectToDictionary(TransformParams, "P", FP);
        if (((FV != null ? FV.Length : 0)) > 0)
        {
            SBPDFCore.__Global.AddNameObjectToDictionary(TransformParams, "V", FV);
        }
        else
        {
            SBPDFCore.__Global.AddNameObjectToDictionary(TransformParams, "V", "1.2");
        }
        TransformParams.Render = true;
        Result.Add(SBUtils.__Global.BytesOfString("TransformParams"), TransformParams);
    }
    else
    {
        if ((FTransformMethod == 3))
        {
            SBPDFCore.__Global.AddNameObjectToDictionary(Result, "TransformMethod", "FieldMDP");
            TransformParams = new SBPDFCore.TElPDFDictionary(Doc.PDFFile);
            SBPDFCore.__Global.AddNameObjectToDictionary(TransformParams, "Type", "TransformParams");
            if (((FV != null ? FV.Length : 0)) > 0)
            {
                SBPDFCore.__Global.AddNameObjectToDictionary(TransformParams, "V", FV);
            }
            else
            {
                SBPDFCore.__Global.AddNameObjectToDictionary(TransformParams, "V", "1.2");
            }
            __Global.AddFieldMDPActionToDictionary(TransformParams, FAction);
            __Global.AddFieldMDPFieldsToDictionary(Doc, TransformParams, FFields);
            TransformParams.Render = true;
            // CreateIndirectObject fills Num and Gen, which the next line uses to build the
            // reference.
            Doc.CreateIndirectObject(TransformParams, ref Num, ref Gen);
            Result.Add(SBUtils.__Global.BytesOfString("TransformParams"), Doc.CreateReference(Num, Gen));
        }
        else
        {
            if ((FTransformMethod == 2))
            {
                SBPDFCore.__Global.AddNameObjectToDictionary(Result, "TransformMethod", "UR");
            }
            else
            {
                if ((FTransformMethod == 5))
                {
                    SBPDFCore.__Global.AddNameObjectToDictionary(Result, "TransformMethod", "UR3");
                }
                else
                {
                    if ((FTransformMethod == 4))
                    {
                        SBPDFCore.__Global.AddNameObjectToDictionary(Result, "TransformMethod", "Identity");
                    }
                }
            }
        }
    }
    // DigestLocation is always written as the array [0 0] followed by a run of spaces in After;
    // FDigestOffset and FDigestSize are not consulted here.
    Location = new SBPDFCore.TElPDFArray(Doc.PDFFile);
    SBPDFCore.__Global.AddIntObjectToArray(Location, 0);
    SBPDFCore.__Global.AddIntObjectToArray(Location, 0);
    Location.After = SBUtils.__Global.BytesOfString("                    ");
    Location.Render = true;
    Result.Add(SBUtils.__Global.BytesOfString("DigestLocation"), Location);
    Value = new SBPDFCore.TElPDFString(Doc.PDFFile);
    // DigestValue is a hexadecimal string whose text is a run of spaces. The MD5 run is shorter
    // than the SHA1 run, and every code other than 1 takes the SHA1 branch.
    Value.Encoding = SBPDFCore.TPDFStringEncoding.seHexadecimal;
    if ((FDigestMethod == 1))
    {
        Value.Str = "                                ";
        digestMethodName = "MD5";
    }
    else
    {
        Value.Str = "                                        ";
        digestMethodName = "SHA1";
    }
    Result.Add(SBUtils.__Global.BytesOfString("DigestValue"), Value);
    SBPDFCore.__Global.AddNameObjectToDictionary(Result, "DigestMethod", digestMethodName);
    SBUtils.__Global.ReleaseString(ref digestMethodName);
    if (dataIndirect != null)
    {
        SBPDFCore.__Global.AddReferenceToDictionary(Result, "Data", Doc.CreateReference(dataIndirect.ObjNumber, dataIndirect.GenNumber));
    }
    Result.Render = true;
    return Result;
}

/// <summary>
/// Reads a SigRef dictionary into this entry; an absent TransformMethod maps to 255 and an absent
/// DigestMethod counts as MD5. The strings fetched along the way are released in the finally block
/// even if a lookup throws.
/// </summary>
protected internal void LoadFromDictionary(SBPDFCore.TElPDFDictionary Dict) {
    string MethodName = default(string);
    string DigestMethod = default(string);
    TElPDFSigRefEntry self = this;
    SBPDFCore.TElPDFObject obj = default(SBPDFCore.TElPDFObject);
    SBPDFCore.TElPDFArray arr = default(SBPDFCore.TElPDFArray);
    SBPDFCore.TElPDFDictionary dict = default(SBPDFCore.TElPDFDictionary);
    string formActionName = null;
    try
    {
    MethodName = SBPDFCore.__Global.GetNameObjectFromDictionary(Dict, "TransformMethod", "", true);
    if ((SBUtils.__Global.CompareStr(MethodName, "DocMDP") == 0))
    {
        FTransformMethod = 1;
    }
    else
    {
        if ((SBUtils.__Global.CompareStr(MethodName, "FieldMDP") == 0))
        {
            FTransformMethod = 3;
        }
        else
        {
            if ((SBUtils.__Global.CompareStr(MethodName, "UR") == 0))
            {
                FTransformMethod = 2;
            }
            else
            {
                if ((SBUtils.__Global.CompareStr(MethodName, "UR3") == 0))
                {
                    FTransformMethod = 5;
                }
                else
                {
                    if ((SBUtils.__Global.CompareStr(MethodName, "Identity") == 0))
                    {
                        FTransformMethod = 4;
                    }
                    else
                    {
                        FTransformMethod = 255;
                    }
                }
            }
        }
    }
    // The DigestMethod property setter stores straight into FDigestMethod.
    DigestMethod = SBPDFCore.__Global.GetNameObjectFromDictionary(Dict, "DigestMethod", "MD5", false);
    if ((SBUtils.__Global.CompareStr(DigestMethod, "MD5") == 0))
    {
        self.DigestMethod = 1;
    }
    else
    {
        if ((SBUtils.__Global.CompareStr(DigestMethod, "SHA1") == 0))
        {
            self.DigestMethod = 2;
        }
        else
        {
            self.DigestMethod = 255;
        }
    }
    FDigestValue = SBPDFCore.__Global.GetStringObjectFromDictionary(Dict, "DigestValue", false);
    // Data is kept only when it is a reference whose target resolved; a direct object, or no
    // entry, leaves FData null.
    obj = Dict.GetItemByName("Data");
    if (((obj is SBPDFCore.TElPDFRef)) && (((SBPDFCore.TElPDFRef)obj).Obj != null))
    {
        FData = ((TElPDFRef)obj).Obj.Obj;
    }
    else
    {
        FData = null;
    }
    // DigestLocation may itself be a reference. It is read only if it resolves to an array of
    // exactly two items, and each item is taken only if it is a TElPDFReal, converted through
    // IntValue.
    if (((FTransformMethod == 1)) || ((FTransformMethod == 3)))
    {
        obj = Dict.GetItemByName("DigestLocation");
        if (((obj is SBPDFCore.TElPDFRef)) && (((SBPDFCore.TElPDFRef)obj).Obj != null))
        {
            obj = ((TElPDFRef)obj).Obj.Obj;
        }
        if (((obj is SBPDFCore.TElPDFArray)) && (((SBPDFCore.TElPDFArray)obj).Count == 2))
        {
            arr = ((TElPDFArray)obj);
            obj = arr[0];
            if ((obj is SBPDFCore.TElPDFReal))
            {
                FDigestOffset = (int)(((TElPDFReal)obj).IntValue);
            }
            obj = arr[1];
            if ((obj is SBPDFCore.TElPDFReal))
            {
                FDigestSize = (int)(((TElPDFReal)obj).IntValue);
            }
        }
    }
    // TransformParams may be given directly or by reference; anything that is not a dictionary
    // leaves dict null.
    obj = Dict.GetItemByName("TransformParams");
    if (((obj is SBPDFCore.TElPDFRef)) && (((SBPDFCore.TElPDFRef)obj).Obj != null))
    {
        obj = ((TElPDFRef)obj).Obj.Obj;
    }
    if ((obj is SBPDFCore.TElPDFDictionary))
    {
        dict = ((TElPDFDictionary)obj);
    }
    else
    {
        dict = null;
    }
    if ((FTransformMethod == 1))
    {
        // For DocMDP, a missing P defaults to 2 and a missing V to 1.2.
        FP = (int)(SBPDFCore.__Global.GetIntObjectFromDictionary(dict, "P", 2, false));
        FV = SBPDFCore.__Global.GetNameObjectFromDictionary(dict, "V", "1.2", false);
    }
    else
    {
        if ((FTransformMethod == 3))
        {
            // The names All, Include and Exclude map to 1, 2 and 3; any other name, including an
            // absent one, gives 255.
            formActionName = SBPDFCore.__Global.GetNameObjectFromDictionary(dict, "Action", "", true);
            if ((SBUtils.__Global.CompareStr(formActionName, "All") == 0))
            {
                FAction = 1;
            }
            else
            {
                if ((SBUtils.__Global.CompareStr(formActionName, "Include") == 0))
                {
                    FAction = 2;
                }
                else
                {
                    if ((SBUtils.__Global.CompareStr(formActionName, "Exclude") == 0))
                    {
                        FAction = 3;
                    }
                    else
                    {
                        FAction = 255;
                    }
                }
            }
            // Each string in Fields is appended to FFields, which is not cleared here, so loading
            // twice keeps the earlier names. Items that are not strings are skipped.
            obj = dict.GetItemByName("Fields");
            if (((obj is SBPDFCore.TElPDFRef)) && (((SBPDFCore.TElPDFRef)obj).Obj != null))
            {
                obj = ((TElPDFRef)obj).Obj.Obj;
            }
            if ((obj is SBPDFCore.TElPDFArray))
            {
                arr = ((TElPDFArray)obj);
                for (int i = 0; i <= (int)((arr.Count - 1)); i++)
                {
                    obj = arr[i];
                    if ((obj is SBPDFCore.TElPDFString))
                    {
                        FFields.Add(((TElPDFString)obj).Str);
                    }
                }
            }
        }
    }
    }
    finally
    {
        SBUtils.__Global.ReleaseString(ref MethodName);
        SBUtils.__Global.ReleaseString(ref DigestMethod);
        SBUtils.__Global.ReleaseString(ref formActionName);
    }
}

/// <summary>
/// The defaults describe a DocMDP entry using MD5, with P of 2, no data object, an empty digest
/// value and field list, and action 255.
/// </summary>
public TElPDFSigRefEntry() : base() {
    FFields = new SBStringList.TElStringList();
    FP = 2;
    FDocMDPAccessPermissions = 0;
    FProperties = null;
    FDigestMethod = 1;
    FTransformMethod = 1;
    FValid = false;
    FData = null;
    SBUtils.__Global.SetLength(ref FDigestValue, 0);
    FDigestOffset = 0;
    FDigestSize = 0;
    FV = SBStrUtils.__Global.EmptyString;
    FAction = 255;
}

/// <summary>
/// FreeAndNil takes an object by ref, so each typed field passes through tmp and is copied back.
/// This leaves the field null after the free.
/// </summary>
public override void Destroy() {
    object tmp = FFields;
    SBUtils.__Global.FreeAndNil(ref tmp);
    FFields = (SBStringList.TElStringList)tmp;
    tmp = FProperties;
    SBUtils.__Global.FreeAndNil(ref tmp);
    FProperties = (TElPDFURProperties)tmp;
    SBUtils.__Global.ReleaseArray(ref FDigestValue);
    SBUtils.__Global.ReleaseString(ref FV);
    base.Destroy();
}

public short FieldMDPAction {
    get { return FAction; }
}

/// <summary>
/// Returns the entry's own list rather than a copy; the list is freed together with the entry.
/// </summary>
public SBStringList.TElStringList FieldMDPFields {
    get { return FFields; }
}

public short DigestMethod {
    get { return FDigestMethod; }
    set { FDigestMethod = value; }
}

public short TransformMethod {
    get { return FTransformMethod; }
}

    }

    /* TElPDFBuildProperties */
    public class TElPDFBuildProperties : SBBaseClasses.TSBDisposableBase {
        protected internal TElPDFApplicationBuildData FApplication;

protected internal TElPDFBuildData FFilter;

protected internal TElPDFBuildData FPubSec;

protected internal TElPDFSigQBuildData FSigQ;

/// <summary>
/// Adds the Filter, PubSec, App and SigQ subdictionaries only for parts whose IsEmpty is false. A
/// set whose parts are all empty therefore yields an empty dictionary.
/// </summary>
protected internal SBPDFCore.TElPDFDictionary CreateDict(TElPDFDocument Doc) {
    SBPDFCore.TElPDFDictionary Result = new SBPDFCore.TElPDFDictionary(Doc.PDFFile);
    if (!FFilter.IsEmpty())
    {
        Result.Add("Filter", FFilter.CreateDict(Doc));
    }
    if (!FPubSec.IsEmpty())
    {
        Result.Add("PubSec", FPubSec.CreateDict(Doc));
    }
    if (!FApplication.IsEmpty())
    {
        Result.Add("App", FApplication.CreateDict(Doc));
    }
    if (!FSigQ.IsEmpty())
    {
        Result.Add("SigQ", FSigQ.CreateDict(Doc));
    }
    Result.Render = true;
    return Result;
}

/// <summary>
/// All four parts are cleared before Dict is checked, so a null Dict leaves them empty instead of
/// keeping earlier data. Each key is loaded only when GetItemByName returns a dictionary object,
/// and any other type is ignored.
/// </summary>
protected internal void LoadFromDict(SBPDFCore.TElPDFDictionary Dict) {
    SBPDFCore.TElPDFObject obj = default(SBPDFCore.TElPDFObject);
    FApplication.Clear();
    FFilter.Clear();
    FPubSec.Clear();
    FSigQ.Clear();
    if (Dict == null)
    {
        return;
    }
    obj = Dict.GetItemByName("App");
    if ((obj is SBPDFCore.TElPDFDictionary))
    {
        FApplication.LoadFromDict((TElPDFDictionary)obj);
    }
    obj = Dict.GetItemByName("Filter");
    if ((obj is SBPDFCore.TElPDFDictionary))
    {
        FFilter.LoadFromDict((TElPDFDictionary)obj);
    }
    obj = Dict.GetItemByName("PubSec");
    if ((obj is SBPDFCore.TElPDFDictionary))
    {
        FPubSec.LoadFromDict((TElPDFDictionary)obj);
    }
    obj = Dict.GetItemByName("SigQ");
    if ((obj is SBPDFCore.TElPDFDictionary))
    {
        FSigQ.LoadFromDict((TElPDFDictionary)obj);
    }
}

/// <summary>
/// True only when all four parts report empty.
/// </summary>
protected internal bool IsEmpty() {
    bool Result = default(bool);
    Result = (FApplication.IsEmpty() && FFilter.IsEmpty()) && FPubSec.IsEmpty() && FSigQ.IsEmpty();
    return Result;
}

/// <summary>
/// All four parts exist from construction onward, so CreateDict, LoadFromDict and IsEmpty call them
/// without null checks.
/// </summary>
public TElPDFBuildProperties() : base() {
    FApplication = new TElPDFApplicationBuildData();
    FFilter = new TElPDFBuildData();
    FPubSec = new TElPDFBuildData();
    FSigQ = new TElPDFSigQBuildData();
}

public override void Destroy() {
    object tmp = FApplication;
    SBUtils.__Global.FreeAndNil(ref tmp);
    FApplication = (TElPDFApplicationBuildData)tmp;
    tmp = FFilter;
    SBUtils.__Global.FreeAndNil(ref tmp);
    FFilter = (TElPDFBuildData)tmp;
    tmp = FPubSec;
    SBUtils.__Global.FreeAndNil(ref tmp);
    FPubSec = (TElPDFBuildData)tmp;
    tmp = FSigQ;
    SBUtils.__Global.FreeAndNil(ref tmp);
    FSigQ = (TElPDFSigQBuildData)tmp;
    base.Destroy();
}
    }

    /* TElPDFRequirement */
    public class TElPDFRequirement : SBBaseClasses.TSBDisposableBase {
        protected internal string FReqType;

protected internal SBLists.ArrayList FReqHandlers;

public TElPDFRequirement() : base() {
    FReqHandlers = new SBLists.ArrayList();
    FReqType = SBStrUtils.__Global.EmptyString;
}

/// <summary>
/// The requirement owns its handlers. Each one is freed and its slot cleared before the list itself
/// is freed.
/// </summary>
public override void Destroy() {
    for (int i = 0; i <= (int)((FReqHandlers.Count - 1)); i++)
    {
        (FReqHandlers[i] as TElPDFRequirementHandler).Free();
        FReqHandlers[i] = null;
    }
    object tmp = FReqHandlers;
    SBUtils.__Global.FreeAndNil(ref tmp);
    FReqHandlers = (SBLists.ArrayList)tmp;
    SBUtils.__Global.ReleaseString(ref FReqType);
    base.Destroy();
}
    }
}
