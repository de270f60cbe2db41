/*
 * Prepares the first pending signature in the document's signature list before it is written, and
 * patches bytes at a fixed stream offset. PreCalculateSignatures first checks that no uncalculated
 * type-2 signature follows the first typed entry. It then resolves the catalog and repairs or
 * creates the AcroForm, its DA, Fields and SigFlags. Next it builds the field dictionary, optional
 * lock dictionary, widget annotation, page Annots entries and value dictionary for the first entry
 * whose FCalculated is false. For type 2 it also adds the DocMDP permission and NM names. State
 * flows through FPDFFile, FSignatureEntries and the context value a, which is passed by ref to the
 * helper methods. WriteChunkToStream overwrites a byte range at a given offset and puts the stream
 * position back where it was.
 */
namespace SBPDF
{
    #region Used units

    using System;
    using System.IO;

    using SBPDFCore;

    #endregion

    public partial class TElPDFDocument : SBBaseClasses.TSBControlBase
    {

        #region Methods

        #region Protected

        /// <excludecomments>Do not exclude this section from documentation as TElPDFDocument inherits from TSBControlBase which is excluded from documentation.</excludecomments>
        protected internal void PreCalculateSignatures(bool IncrementalUpdate)
        {
            // a carries state for this call. Owner, FirstChar and a 128-entry EncodingDiff are set
            // before the work starts, and AcroForm, Page and the widget size are filled in later.
            // It is passed by ref to the helpers that build names, permissions, flags and
            // appearances, so they receive the values set here.
            TSignatureContext a = default(TSignatureContext);
            a.Owner = this;
            TElPDFSignature Sig;
            TElPDFObject Catalog, Fields, Item, AddedPage, Annot, NewArray, Kid, NewObject;
            TElPDFDictionary NSigObj, AnnotSignatureObject, FieldLockDict, PSigObj, Perms;
            // ObjNum and GenNum are out values of each CreateIndirectObject call and are used
            // right after to build a reference. The values from the call that creates the V
            // dictionary also feed the DocMDP entry, so no other indirect object may be created
            // between those two steps.
            int ObjNum = 0, GenNum = 0, Count, Last, Index, j, AnnotLast;
            string Suffix = null;
            TElPDFObject[] NewFields = null;
            TElPDFObject NewFieldRef;
            byte[] NameValue;
            int i, cnt;
            SBLists.ArrayList AddedPages;
            a.FirstChar = 32;
            SBUtils.__Global.SetLength(ref a.EncodingDiff, 128);
            // The finally block releases EncodingDiff and Suffix however the method exits,
            // including through the errors thrown for a bad catalog, AcroForm, Fields, SigFlags or
            // handler.
            try
            {
                // the signature objects are written with CR LF line breaks
                FPDFFile.NewLine = "\r\n";

                // Signatures with the certification property set are not moved to the beginning of the signature array.
                // These signatures *must* be the first signatures anyway, so only one of them is allowed.
                i = 0;
                // Scans for the first entry whose SignatureType is 2 or 1. i ends as that index,
                // or as Count when there is none, so the check below then has nothing to test.
                while (i < FSignatureEntries.Count && !(((TElPDFSignature)(FSignatureEntries[i])).SignatureType == 2)
                  && !(((TElPDFSignature)(FSignatureEntries[i])).SignatureType == 1))
                    i++;
                cnt = FSignatureEntries.Count - 1;
                // Every entry after that first typed one must not be an uncalculated type-2
                // signature. For types [0, 1, 2] with the last one uncalculated, i stops at 1 and
                // index 2 throws. For [2, 1] the type-2 entry comes first and passes, and a type-2
                // entry already calculated is accepted anywhere.
                i = i + 1;
                if (i <= cnt)
                    do
                    {
                        if (((TElPDFSignature)(FSignatureEntries[i])).SignatureType == 2
                          && !((TElPDFSignature)(FSignatureEntries[i])).FCalculated)
                            throw new EElPDFError(721181, "There is only one MDP signature allowed (it should be a first signature over a document)");
                        i = i + 1;
                    }
                    while (i <= cnt);

                // Find the document catalog object
                Catalog = FPDFFile.Trailer.GetItemByName("Root");
                // Root must be a reference whose indirect object holds a dictionary; anything
                // else, including a reference to a missing object, ends in error 720970. From here
                // on, Catalog holds the dictionary itself rather than the reference.
                if (Catalog != null && Catalog is TElPDFRef && ((TElPDFRef)(Catalog)).Obj != null
                  && ((TElPDFRef)(Catalog)).Obj.Obj is TElPDFDictionary)
                {
                    ((TElPDFRef)(Catalog)).Obj.XrefAdd();
                    Catalog = ((TElPDFRef)(Catalog)).Obj.Obj;
                    ((TElPDFDictionary)(Catalog)).Render = true;

                    // Get the AcroForm dictionary
                    a.AcroForm = ((TElPDFDictionary)(Catalog)).GetItemByName("AcroForm");
                    // A missing AcroForm and a reference with no target object are both treated as
                    // absent. The dangling entry is removed before a new indirect dictionary is
                    // created and referenced from the catalog.
                    if (a.AcroForm == null || (a.AcroForm is TElPDFRef && ((TElPDFRef)(a.AcroForm)).Obj == null))
                    {

                        // create new one.
                        if (a.AcroForm is TElPDFRef && ((TElPDFRef)(a.AcroForm)).Obj == null)
                            ((TElPDFDictionary)(Catalog)).RemoveItemByName("AcroForm");
                        a.AcroForm = new TElPDFDictionary(FPDFFile);
                        CreateIndirectObject(a.AcroForm, ref ObjNum, ref GenNum);
                        ((TElPDFDictionary)(Catalog)).Add(SBUtils.__Global.BytesOfString("AcroForm"), CreateReference(ObjNum, GenNum));
                        ((TElPDFDictionary)(Catalog)).Render = true;
                    }
                    else
                    {
                        // A resolvable reference to a dictionary is followed to it, and an inline
                        // dictionary is used as it is. A reference to any other object type, or
                        // any other inline type, throws 720969.
                        if (a.AcroForm is TElPDFRef && ((TElPDFRef)(a.AcroForm)).Obj != null
                          && ((TElPDFRef)(a.AcroForm)).Obj.Obj is TElPDFDictionary)
                        {
                            ((TElPDFRef)(a.AcroForm)).Obj.XrefAdd();
                            a.AcroForm = ((TElPDFRef)(a.AcroForm)).Obj.Obj;
                        }
                        else if (!(a.AcroForm is TElPDFDictionary))
                            throw new EElPDFDocumentError(720969, "Invalid AcroForm entry");
                    }

                    ((TElPDFDictionary)(a.AcroForm)).Render = true;

                    // Set up the AcroForm dictionary
                    // Ensure there is a default appearance (DA) string
                    if (!(((TElPDFDictionary)(a.AcroForm)).GetItemByName("DA") is TElPDFString))
                        SBPDFCore.__Global.AddStringObjectToDictionary(((TElPDFDictionary)(a.AcroForm)), "DA", SBUtils.__Global.BytesOfString("/Helv 0 Tf 0 g "), TPDFStringEncoding.seBinary);

                    // Get the Fields array (This is a list of all visible form fields in the document)
                    Fields = ((TElPDFDictionary)(a.AcroForm)).GetItemByName("Fields");
                    // Fields accepts three shapes: absent (a new indirect array is created and
                    // referenced from AcroForm), a reference resolving to an array (followed), or
                    // an inline array. A dangling reference or any other type throws 720969. Each
                    // new signature field built below is appended to this array.
                    if (Fields == null)
                    {

                        // create new one.
                        Fields = new TElPDFArray(FPDFFile);
                        CreateIndirectObject(Fields, ref ObjNum, ref GenNum);
                        ((TElPDFDictionary)(a.AcroForm)).Add(SBUtils.__Global.BytesOfString("Fields"), CreateReference(ObjNum, GenNum));
                    }
                    else if (Fields is TElPDFRef && ((TElPDFRef)(Fields)).Obj != null && ((TElPDFRef)(Fields)).Obj.Obj is TElPDFArray)
                    {
                        ((TElPDFRef)(Fields)).Obj.XrefAdd();
                        Fields = ((TElPDFRef)(Fields)).Obj.Obj;
                    }
                    else if (Fields is TElPDFArray)
                        ((TElPDFArray)(Fields)).Render = true;
                    else
                        throw new EElPDFDocumentError(720969, "Invalid AcroForm entry");

                    ((TElPDFArray)(Fields)).Between = SBUtils.__Global.BytesOfString(" ");
                    ((TElPDFArray)(Fields)).Render = true;

                    // check SigFlags entry
                    Item = ((TElPDFDictionary)(a.AcroForm)).GetItemByName("SigFlags");
                    // SigFlags ends as 3 whether it is new or existing, so other bits of an
                    // existing value are replaced rather than combined: an existing 1 or 7 both
                    // become 3. The value sets bits 1 and 2, and the PDF standard names bit 2
                    // AppendOnly. A SigFlags entry that isn't a number throws 720969.
                    if (Item == null)
                    {

                        // create new one.
                        // In Acrobat 6, removing the SignaturesExist flag (value 1) caused Acrobat to
                        // no longer recognize the fully qualified sigfield names, so that the
                        // fq names of subsequent signatures are wrong. The flag should never have been removed.
                        Item = new TElPDFReal(FPDFFile);
                        ((TElPDFReal)(Item)).IntValue = 3;
                        ((TElPDFDictionary)(a.AcroForm)).Add(SBUtils.__Global.BytesOfString("SigFlags"), Item);
                    }
                    else
                    {
                        if (Item is TElPDFReal)
                            ((TElPDFReal)(Item)).IntValue = 3;
                        else
                            throw new EElPDFDocumentError(720969, "Invalid AcroForm entry");
                    }

                    // Bit 1 of AssemblyOptions decides whether UpdateVisibleSignaturesProperties
                    // runs. It runs after DA, Fields and SigFlags are settled and before this call
                    // appends any new field to Fields.
                    if ((1 & AssemblyOptions) == 1)
                        UpdateVisibleSignaturesProperties(ref a, ((TElPDFDictionary)(a.AcroForm)));
                }
                else
                    throw new EElPDFDocumentError(720970, "Invalid ROOT entry");

                // Only the first entry with FCalculated false is prepared, because the break at
                // the end of its branch leaves the loop. Later uncalculated entries are untouched
                // by this call. i keeps that entry's index, which the F flag logic compares with
                // 0.
                cnt = FSignatureEntries.Count - 1;
                i = 0;
                if (i <= cnt)
                    do
                    {
                        Sig = ((TElPDFSignature)(FSignatureEntries[i]));
                        if (!Sig.FCalculated)
                        {
                            // Add a signature object to the document
                            if (Sig.FObject == null)
                            {

                                // create new signature object
                                NSigObj = new TElPDFDictionary(FPDFFile);
                                NSigObj.Render = true;
                                // The new field gets two separate references to the same object
                                // number. One goes into Fields, and NewFieldRef is kept for the
                                // page Annots arrays. When field info isn't preserved, this same
                                // dictionary is later typed as the widget annotation.
                                CreateIndirectObject(NSigObj, ref ObjNum, ref GenNum);
                                ((TElPDFArray)(Fields)).Add(CreateReference(ObjNum, GenNum));
                                Count = NewFields == null ? 0 : NewFields.Length;
                                Array.Resize(ref NewFields, Count + 1);
                                NewFieldRef = CreateReference(ObjNum, GenNum);
                                NewFields[Count] = NewFieldRef;
                                Sig.FObject = NSigObj;
                            }
                            else
                            {
                                // An existing field object is reused and is expected to be a
                                // dictionary. NewFieldRef stays null, so the steps below never add
                                // this field to any page's Annots array.
                                NSigObj = Sig.FObject as TElPDFDictionary;
                                NewFieldRef = null;
                            }

                            NSigObj.Render = true;

                            // add SIG dictionary, has to have field T
                            if (!Sig.FEmptyField)
                            {
                                if (Sig.Handler == null)
                                    throw new EElPDFDocumentError(721157, "Security handler is not assigned");
                                if (!Sig.Handler.IsSignatureHandler())
                                    throw new EElPDFDocumentError(721162, "Security handler not intended for signing");

                                // Handler checks and PreInitializeSigning apply only when the
                                // field will carry a value. A field marked FEmptyField skips the
                                // handler here and gets no V entry at the end.
                                Sig.Handler.PreInitializeSigning(FPDFFile);
                            }

                            if (!Sig.FPreserveFieldInfo)
                            {
                                // Without FPreserveFieldInfo the dictionary is cleared and
                                // rebuilt, so entries of a reused field (Kids, Rect, Lock and the
                                // rest) are dropped before FT, T and the widget keys are written
                                // again.
                                NSigObj.Clear();
                                SBPDFCore.__Global.AddNameObjectToDictionary(NSigObj, "FT", "Sig");
                                // An empty or null FSignatureName gets a generated name. Either
                                // way the name is stored back, so the FieldMDP lock code below and
                                // later calls use the same name written to T.
                                if ((Sig.FSignatureName == null ? 0 : Sig.FSignatureName.Length) == 0)
                                    Suffix = GenerateSignatureName(ref a);
                                else
                                    Suffix = Sig.FSignatureName;
                                Sig.FSignatureName = Suffix;
                                Last = Sig.LockFields.Count - 1;
                                Count = 0;
                                // Only the first empty slot in LockFields receives the field name:
                                // ["A", "", ""] becomes ["A", name, ""]. With no empty slot the
                                // list is left as it is.
                                if (Count <= Last)
                                    do
                                    {
                                        if ((Sig.LockFields[Count] == null ? 0 : Sig.LockFields[Count].Length) == 0)
                                        {
                                            Sig.LockFields[Count] = Suffix;
                                            break;
                                        }

                                        Count = Count + 1;
                                    }
                                    while (Count <= Last);

                                SBPDFCore.__Global.AddStringObjectToDictionary(NSigObj, "T", SBPDFCore.__Global.EncodeTextString(Suffix), TPDFStringEncoding.seBinary);
                            }
                            else
                            {
                                // A preserved field keeps its entries as found. Only its holding
                                // indirect object is passed to XrefAdd, because the Lock and V
                                // entries added below still change it.
                                if (NSigObj.Parent is TElPDFIndirect)
                                    ((TElPDFIndirect)(NSigObj.Parent)).XrefAdd();
                            }

                            // create fieldLock if we have to
                            FieldLockDict = null;
                            // Type 2 always gets a lock dictionary. Without
                            // FExplicitElementSignature, a LockAction of 255 locks just this field
                            // by name under action 2, while any other action uses the LockFields
                            // list. With it, action 1 and P 1 are written and no field list.
                            if (Sig.SignatureType == 2)
                            {

                                // this is MDP signature, add a lock dict and populate it with lock fields
                                FieldLockDict = new TElPDFDictionary(FPDFFile);

                                if (!Sig.FExplicitElementSignature)
                                {
                                    if (Sig.LockAction == 255)
                                    {

                                        // no lock action given: lock the signature field itself
                                        __Global.AddFieldMDPActionToDictionary(FieldLockDict, 2);
                                        __Global.AddFieldMDPFieldsToDictionary(this, FieldLockDict, Sig.FSignatureName);
                                    }
                                    else
                                    {
                                        __Global.AddFieldMDPActionToDictionary(FieldLockDict, Sig.LockAction);
                                        __Global.AddFieldMDPFieldsToDictionary(this, FieldLockDict, Sig.LockFields);
                                    }
                                }
                                else
                                {

                                    // meaning that whole document is locked
                                    __Global.AddFieldMDPActionToDictionary(FieldLockDict, 1);
                                    SBPDFCore.__Global.AddIntObjectToDictionary(FieldLockDict, "P", 1);
                                }
                            }
                            else if (Sig.SignatureType == 1)
                            {

                                // add a lock dict with the lock fields when a lock action is set
                                if (Sig.LockAction != 255)
                                {
                                    // Type 1 gets a lock dictionary only when LockAction isn't
                                    // 255. Unlike type 2, it also carries a P value that
                                    // PermissionsToInteger derives from LockAllowedChanges. Any
                                    // other SignatureType gets no lock dictionary.
                                    FieldLockDict = new TElPDFDictionary(FPDFFile);
                                    __Global.AddFieldMDPActionToDictionary(FieldLockDict, Sig.LockAction);
                                    __Global.AddFieldMDPFieldsToDictionary(this, FieldLockDict, Sig.LockFields);
                                    SBPDFCore.__Global.AddIntObjectToDictionary(FieldLockDict, "P", PermissionsToInteger(ref a, Sig.LockAllowedChanges));
                                }
                            }

                            if (FieldLockDict != null)
                            {
                                SBPDFCore.__Global.AddNameObjectToDictionary(FieldLockDict, "Type", "SigFieldLock");
                                FieldLockDict.Render = true;

                                // add dictionary
                                CreateIndirectObject(FieldLockDict, ref ObjNum, ref GenNum);
                                // The lock dictionary becomes its own indirect object. An earlier
                                // Lock entry can only be present on a preserved field, since
                                // rebuilt fields were cleared, and it is removed so the field ends
                                // up with one Lock reference.
                                Item = NSigObj.GetItemByName("Lock");

                                // Remove old lock item if exists (we're overwriting it actually)
                                if (Item != null)
                                    NSigObj.Remove(Item);

                                SBPDFCore.__Global.AddReferenceToDictionary(NSigObj, "Lock", CreateReference(ObjNum, GenNum));
                            }

                            // now do a page part
                            if (Sig.Page < 0)
                                Sig.Page = 0;

                            // Sig.Page is clamped into range and written back: with 3 pages, 5
                            // becomes 2 and -4 becomes 0. With no pages it becomes -1, the range
                            // check fails and a.Page is null, which skips the whole widget block
                            // below.
                            if (Sig.Page >= PageInfoCount)
                                Sig.Page = PageInfoCount - 1;

                            if ((Sig.Page >= 0) && (Sig.Page < PageInfoCount))
                            {

                                // Get the page object on which the signature box will be located
                                a.Page = this[Sig.Page].FPageObj;
                                // FPageObj is the page dictionary, and its Parent is the indirect
                                // object that holds it. a.Page keeps that indirect object because
                                // the Annots lookups go through its Obj and the P reference needs
                                // its object and generation numbers. A page dictionary without an
                                // indirect parent leaves a.Page null.
                                a.Page = a.Page.Parent;
                                if (!(a.Page is TElPDFIndirect))
                                    a.Page = null;
                            }
                            else
                                a.Page = null;

                            // SetWidgetRect runs for widgets shown on a single page. It always
                            // runs for type 2, even when the widget is set to appear on several
                            // pages.
                            if (!Sig.WidgetProps.ShowOnMoreThanOnePage() || (Sig.SignatureType == 2))
                                SetWidgetRect(ref a, a.Page);

                            // Add the appearance stream
                            if (a.Page != null && (!Sig.FPreserveFieldInfo || Sig.WidgetProps.FIgnoreExistingAppearance))
                            {
                                // The widget block needs a page and applies either to a rebuilt
                                // field or to a preserved one whose FIgnoreExistingAppearance asks
                                // for a redraw. The widget is the field dictionary itself unless a
                                // preserved field isn't typed Annot, in which case its Kids are
                                // searched.
                                AnnotSignatureObject = NSigObj;
                                if (Sig.FPreserveFieldInfo
                                  && SBPDFCore.__Global.GetNameObjectFromDictionary(AnnotSignatureObject, "Type", "", false) != "Annot")
                                {
                                    // the widget is one of the field's kids
                                    Item = SBPDFCore.__Global.GetArrayObjectFromDictionary(AnnotSignatureObject, "Kids", false);
                                    // The first kid that resolves to a dictionary typed Annot
                                    // becomes the widget. If none matches, or Kids isn't an array,
                                    // the field dictionary itself is used.
                                    if (Item is TElPDFRef && ((TElPDFRef)(Item)).Obj != null)
                                        Item = ((TElPDFRef)(Item)).Obj.Obj;

                                    if (Item is TElPDFArray)
                                    {
                                        Last = Convert.ToInt32(((TElPDFArray)(Item)).Count - 1);
                                        Count = 0;
                                        if (Count <= Last)
                                            do
                                            {
                                                Kid = ((TElPDFArray)(Item))[Count];
                                                if (Kid is TElPDFRef && ((TElPDFRef)(Kid)).Obj != null)
                                                    Kid = ((TElPDFRef)(Kid)).Obj.Obj;

                                                if (Kid is TElPDFDictionary && SBPDFCore.__Global.GetNameObjectFromDictionary(((TElPDFDictionary)(Kid)), "Type", "", false) == "Annot")
                                                {
                                                    AnnotSignatureObject = ((TElPDFDictionary)(Kid));
                                                    if (Kid.Parent is TElPDFIndirect)
                                                        ((TElPDFIndirect)(Kid.Parent)).XrefAdd();
                                                    break;
                                                }

                                                Count = Count + 1;
                                            }
                                            while (Count <= Last);
                                    }
                                }

                                // Type and Subtype are added to whichever dictionary was chosen,
                                // so a preserved field with no Annot kid is itself made a widget.
                                SBPDFCore.__Global.AddNameObjectToDictionary(AnnotSignatureObject, "Type", "Annot", true);
                                SBPDFCore.__Global.AddNameObjectToDictionary(AnnotSignatureObject, "Subtype", "Widget", true);

                                // MDP signatures MUST be the first ones.
                                if (i > 0 && ((TElPDFSignature)(FSignatureEntries[0])).FSignatureType == 2)
                                {
                                    // i > 0 with entry 0 of type 2 means an earlier certification
                                    // signature is present. In that case a preserved field keeps
                                    // its F as it is. A rebuilt field in compatibility mode must
                                    // be invisible and gets F 128, otherwise error 721182 is
                                    // thrown. Without compatibility mode, F comes from GetF. In
                                    // every other case GetF supplies F when i is 0 or the field is
                                    // rebuilt, so only a preserved field at i > 0 keeps its old F.
                                    if (!Sig.FPreserveFieldInfo)
                                    {
                                        if (FAdobe8Compatibility)
                                        {
                                            // Adobe Acrobat 8 and lower keep an existing MDP signature valid
                                            // only if later signatures are invisible
                                            if (Sig.Invisible)
                                                // set the No View flag
                                                SBPDFCore.__Global.AddIntObjectToDictionary(AnnotSignatureObject, "F", 128, true);
                                            else
                                                throw new EElPDFSignatureError(721182, "Current signature settings will make existent MDP signature invalid in Adobe Acrobat 8 and lower. Please either disable compatibility mode (Adobe8Compatibility property) or make signature invisible.");
                                        }
                                        else
                                            SBPDFCore.__Global.AddIntObjectToDictionary(AnnotSignatureObject, "F", (int)GetF(ref a, Sig.WidgetProps), true);
                                    }
                                }
                                else if (i == 0 || !Sig.FPreserveFieldInfo)
                                    SBPDFCore.__Global.AddIntObjectToDictionary(AnnotSignatureObject, "F", (int)GetF(ref a, Sig.WidgetProps), true);

                                // Add a pointer from the signature object back to the page
                                Item = CreateReference(((TElPDFIndirect)(a.Page)).ObjNumber, ((TElPDFIndirect)(a.Page)).GenNumber);
                                // P links the widget to its page through a new reference built
                                // from a.Page's object and generation numbers. a.Page is known to
                                // be non-null inside this block.
                                SBPDFCore.__Global.AddReferenceToDictionary(AnnotSignatureObject, "P", ((TElPDFRef)(Item)), true);
                                // From the sums below, (w, x) is the lower-left corner and (y, z)
                                // the upper-right, in the order passed to
                                // AddRectangleObjectToDictionary. An invisible signature leaves
                                // all four at 0, so its Rect is written as 0 0 0 0.
                                int w, x, y, z;
                                w = 0;
                                x = 0;
                                y = 0;
                                z = 0;
                                if (!Sig.Invisible)
                                {
                                    if (Sig.WidgetProps.AutoSize)
                                    {
                                        if (Sig.WidgetProps.AutoFontSize)
                                        {
                                            // With both AutoSize and AutoFontSize set, the widget
                                            // is a fixed 70 by 70 square.
                                            a.WidgetWidth = 70;
                                            a.WidgetHeight = 70;
                                        }
                                        else
                                        {
                                            // The square's side is 8 plus twice the rounded-up
                                            // title size, twice the section title size and six
                                            // times the section text size. For sizes 10.5, 8 and
                                            // 6, that is 22 + 16 + 36 + 8 = 82, giving 82 by 82.
                                            a.WidgetHeight =
                                            Convert.ToInt32(2 * Math.Ceiling((double)(Sig.WidgetProps.TitleFontSize)) +
                                                            2 * Math.Ceiling((double)(Sig.WidgetProps.SectionTitleFontSize)) +
                                                            6 * Math.Ceiling((double)(Sig.WidgetProps.SectionTextFontSize))) + 8;
                                            a.WidgetWidth = a.WidgetHeight;
                                        }
                                    }
                                    else
                                    {
                                        a.WidgetWidth = Sig.WidgetProps.Width;
                                        a.WidgetHeight = Sig.WidgetProps.Height;
                                    }

                                    // Rotations whose remainder modulo 180 is 90 swap width and
                                    // height, so 200 by 50 at 90 or 270 becomes 50 by 200. In C#,
                                    // -90 % 180 is -90, so a rotation of -90 doesn't swap.
                                    if (Sig.WidgetProps.Rotate % 180 == 90)
                                    {
                                        Count = a.WidgetWidth;
                                        a.WidgetWidth = a.WidgetHeight;
                                        a.WidgetHeight = Count;
                                    }

                                    if (Sig.WidgetProps.AutoPos)
                                    {
                                        // place the widget near the top right corner of the page
                                        if (this[Sig.Page].CropBoxEmpty())
                                        {
                                            // The widget sits 55 points left of the right edge and
                                            // 45 below the top, with each coordinate floored at 0.
                                            // On a 612 by 792 page an 82-point widget gets 475 665
                                            // 557 747. On a page 100 wide the left edge clamps
                                            // from -37 to 0 while the right edge is 45, so the
                                            // widget comes out narrower than requested.
                                            w = Convert.ToInt32(SBUtils.__Global.Max(0L, this[Sig.Page].Width
                                              - a.WidgetWidth - 55));
                                            x = Convert.ToInt32(SBUtils.__Global.Max(0L, this[Sig.Page].Height
                                              - a.WidgetHeight - 45));
                                            y = Convert.ToInt32(SBUtils.__Global.Max(0L, this[Sig.Page].Width
                                              - 55));
                                            z = Convert.ToInt32(SBUtils.__Global.Max(0L, this[Sig.Page].Height
                                              - 45));
                                        }
                                        else
                                        {
                                            // use the crop box
                                            w = Convert.ToInt32(SBUtils.__Global.Max(0L, Convert.ToInt32(Math.Round(this[Sig.Page].CropURX))
                                              - a.WidgetWidth - 55));
                                            // With a crop box, its rounded upper-right corner
                                            // replaces the page width and height, and its
                                            // lower-left corner isn't used. A crop box of 50 50
                                            // 500 700 with an 82-point widget gives 363 573 445
                                            // 655.
                                            x = Convert.ToInt32(SBUtils.__Global.Max(0L, Convert.ToInt32(Math.Round(this[Sig.Page].CropURY))
                                              - a.WidgetHeight - 45));
                                            y = Convert.ToInt32(SBUtils.__Global.Max(0L, Convert.ToInt32(Math.Round(this[Sig.Page].CropURX))
                                              - 55));
                                            z = Convert.ToInt32(SBUtils.__Global.Max(0L, Convert.ToInt32(Math.Round(this[Sig.Page].CropURY))
                                              - 45));
                                        }
                                    }
                                    else
                                    {
                                        // Without AutoPos, OffsetX and OffsetY give the lower-left
                                        // corner and the widget size is added to reach the
                                        // upper-right corner.
                                        w = Sig.WidgetProps.OffsetX;
                                        x = Sig.WidgetProps.OffsetY;
                                        y = Sig.WidgetProps.OffsetX + a.WidgetWidth;
                                        z = Sig.WidgetProps.OffsetY + a.WidgetHeight;
                                    }

                                    // UpdateSignatureAppearance receives a with the final widget
                                    // size, after any rotation swap. A default appearance string
                                    // goes on the widget only for rebuilt fields, and an empty MK
                                    // dictionary is added only when none exists.
                                    UpdateSignatureAppearance(ref a, Sig, AnnotSignatureObject);
                                    if (!Sig.FPreserveFieldInfo)
                                        SBPDFCore.__Global.AddStringObjectToDictionary(AnnotSignatureObject, "DA",
                                        SBUtils.__Global.BytesOfString("/Helv 0 Tf 0 g "), TPDFStringEncoding.seBinary);

                                    if (AnnotSignatureObject.GetItemByName("MK") == null)
                                    {
                                        Item = new TElPDFDictionary(FPDFFile);
                                        ((TElPDFDictionary)(Item)).Render = true;
                                        AnnotSignatureObject.Add(SBUtils.__Global.BytesOfString("MK"), Item);
                                    }
                                }
                                else
                                    UpdateInvisibleSignatureAppearance(ref a, AnnotSignatureObject);

                                // invisible signatures go to the page annotations only when option 2 is set
                                if (!Sig.Invisible || (2 & Sig.Options) == 2)
                                {
                                    // Only a new field is added to the page's Annots. A reference
                                    // whose target object is missing is removed first and treated
                                    // as absent, so a fresh inline array holding just the new
                                    // reference takes its place.
                                    if (NewFieldRef != null && a.Page != null)
                                    {

                                        // add a new field to the pdf.
                                        // find the signature container.
                                        Item = ((TElPDFDictionary)(((TElPDFIndirect)(a.Page)).Obj)).GetItemByName("Annots");
                                        if (Item is TElPDFRef && ((TElPDFRef)(Item)).Obj == null)
                                        {
                                            ((TElPDFDictionary)(((TElPDFIndirect)(a.Page)).Obj)).RemoveItemByName("Annots");
                                            Item = null;
                                        }

                                        if (Item == null)
                                        {
                                            Item = new TElPDFArray(FPDFFile);
                                            ((TElPDFArray)(Item)).Add(NewFieldRef);
                                            ((TElPDFArray)(Item)).Render = true;
                                            ((TElPDFDictionary)(((TElPDFIndirect)(a.Page)).Obj)).Add(SBUtils.__Global.BytesOfString("Annots"), Item);
                                        }
                                        else
                                        {
                                            // A referenced Annots is switched in the page to the
                                            // inline array returned by CreateCopy, or to a new
                                            // empty array if the target isn't an array. The new
                                            // reference is then added to that inline array.
                                            if (Item is TElPDFRef && ((TElPDFRef)(Item)).Obj != null)
                                            {
                                                Item = ((TElPDFRef)(Item)).Obj.Obj;
                                                if (Item is TElPDFArray)
                                                    NewArray = ((TElPDFArray)(Item)).CreateCopy();
                                                else
                                                    NewArray = new TElPDFArray(FPDFFile);

                                                // replace reference by this array, so that the signatures are added directly to this array
                                                ((TElPDFDictionary)(((TElPDFIndirect)(a.Page)).Obj)).RemoveItemByName("Annots");
                                                ((TElPDFDictionary)(((TElPDFIndirect)(a.Page)).Obj)).Add(SBUtils.__Global.BytesOfString("Annots"), NewArray);
                                                Item = NewArray;
                                            }

                                            // Only an array receives the reference. An inline
                                            // Annots of any other type is left alone, and the
                                            // field then isn't listed on this page.
                                            if (Item is TElPDFArray)
                                            {
                                                ((TElPDFArray)(Item)).Add(NewFieldRef);
                                                ((TElPDFArray)(Item)).Render = true;
                                                if (Item.Parent != null && Item.Parent is TElPDFIndirect)
                                                    ((TElPDFIndirect)(((TElPDFArray)(Item)).Parent)).XrefAdd();
                                            }
                                        }

                                        if (Item is TElPDFArray)
                                            ((TElPDFArray)(Item)).Between = SBUtils.__Global.BytesOfString(" ");
                                    }
                                    else if (a.Page != null)
                                    {
                                        // An existing field adds nothing to Annots, but a
                                        // referenced Annots is still switched to an inline array
                                        // through CreateCopy, as in the branch above.
                                        Item = ((TElPDFDictionary)(((TElPDFIndirect)(a.Page)).Obj)).GetItemByName("Annots");
                                        if (Item is TElPDFRef && ((TElPDFRef)(Item)).Obj != null)
                                        {
                                            Item = ((TElPDFRef)(Item)).Obj.Obj;
                                            if (Item is TElPDFArray)
                                                NewArray = ((TElPDFArray)(Item)).CreateCopy();
                                            else
                                                NewArray = new TElPDFArray(FPDFFile);

                                            // replace reference by this array, so that the signatures are added directly to this array
                                            ((TElPDFDictionary)(((TElPDFIndirect)(a.Page)).Obj)).RemoveItemByName("Annots");
                                            ((TElPDFDictionary)(((TElPDFIndirect)(a.Page)).Obj)).Add(SBUtils.__Global.BytesOfString("Annots"), NewArray);
                                            ((TElPDFArray)(NewArray)).Between = SBUtils.__Global.BytesOfString(" ");
                                        }
                                    }
                                }

                                // update size into widget dictionary
                                if (!Sig.FPreserveFieldInfo || !Sig.WidgetProps.AutoPos)
                                {
                                    // Rect is rewritten from w, x, y, z unless the field is
                                    // preserved and AutoPos is set; in that case the preserved
                                    // field keeps its old Rect.
                                    if (AnnotSignatureObject.GetItemByName("Rect") != null)
                                        AnnotSignatureObject.RemoveItemByName("Rect");
                                    SBPDFCore.__Global.AddRectangleObjectToDictionary(AnnotSignatureObject, "Rect", w, x, y, z);
                                }

                                ((TElPDFIndirect)(a.Page)).XrefAdd();
                            }

                            // Placement on further pages reads a.Page's Obj immediately, so it
                            // relies on a.Page having been set above.
                            if (Sig.WidgetProps.ShowOnMoreThanOnePage())
                            {

                                // now we're going to add signature widget to more than one page.
                                AddedPages = new SBLists.ArrayList();
                                try
                                {
                                    // AddedPages starts with the current page's Annots target when
                                    // Annots is still a reference. The list records the arrays
                                    // that have already received the reference.
                                    Item = ((TElPDFDictionary)(((TElPDFIndirect)(a.Page)).Obj)).GetItemByName("Annots");
                                    if (Item is TElPDFRef && ((TElPDFRef)(Item)).Obj != null)
                                        AddedPages.Add(((TElPDFRef)(Item)).Obj.Obj);

                                    Last = PageInfoCount - 1;
                                    Count = 0;
                                    if (Count <= Last)
                                        do
                                        {
                                            // The WidgetProps indexer selects, per page index, the
                                            // pages that should also show the widget. The page
                                            // already handled above is skipped by identity.
                                            if (Sig.WidgetProps[Count])
                                            {
                                                AddedPage = this[Count].FPageObj;
                                                AddedPage = AddedPage.Parent;

                                                if (AddedPage == a.Page)
                                                {
                                                    // the page has already been handled! Do nothing!
                                                }
                                                else if (AddedPage is TElPDFIndirect)
                                                {
                                                    // Other selected pages get the same Annots handling
                                                    // as the main page, except that a reference with no
                                                    // target object is neither removed nor replaced, so
                                                    // nothing is added for it. Each selected indirect
                                                    // page is passed to XrefAdd even when NewFieldRef is
                                                    // null.
                                                    if (NewFieldRef != null)
                                                    {
                                                        // add a new field to the pdf.
                                                        // find the signature container.
                                                        Item = ((TElPDFDictionary)(((TElPDFIndirect)(AddedPage)).Obj)).GetItemByName("Annots");
                                                        if (Item == null)
                                                        {
                                                            Item = new TElPDFArray(FPDFFile);
                                                            ((TElPDFArray)(Item)).Add(NewFieldRef);
                                                            ((TElPDFArray)(Item)).Render = true;
                                                            ((TElPDFDictionary)(((TElPDFIndirect)(AddedPage)).Obj)).Add(SBUtils.__Global.BytesOfString("Annots"), Item);
                                                        }
                                                        else
                                                        {
                                                            if (Item is TElPDFRef && ((TElPDFRef)(Item)).Obj != null)
                                                            {
                                                                Item = ((TElPDFRef)(Item)).Obj.Obj;
                                                                if (Item is TElPDFArray)
                                                                    NewArray = ((TElPDFArray)(Item)).CreateCopy();
                                                                else
                                                                    NewArray = new TElPDFArray(FPDFFile);

                                                                // replace reference by this array, so that the signatures are added directly to this array
                                                                ((TElPDFDictionary)(((TElPDFIndirect)(AddedPage)).Obj)).RemoveItemByName("Annots");
                                                                ((TElPDFDictionary)(((TElPDFIndirect)(AddedPage)).Obj)).Add(SBUtils.__Global.BytesOfString("Annots"), NewArray);
                                                                Item = NewArray;
                                                            }

                                                            // The IndexOf check means a given array object gets
                                                            // the reference at most once, and each array that
                                                            // receives it is recorded.
                                                            Index = AddedPages.IndexOf(Item);
                                                            if (Item is TElPDFArray && Index < 0)
                                                            {
                                                                ((TElPDFArray)(Item)).Add(NewFieldRef);
                                                                ((TElPDFArray)(Item)).Render = true;
                                                                if (Item.Parent != null && Item.Parent is TElPDFIndirect)
                                                                    ((TElPDFIndirect)(((TElPDFArray)(Item)).Parent)).XrefAdd();
                                                                AddedPages.Add(Item);
                                                            }
                                                        }

                                                        if (Item is TElPDFArray)
                                                            ((TElPDFArray)(Item)).Between = SBUtils.__Global.BytesOfString(" ");
                                                    }

                                                    ((TElPDFIndirect)(AddedPage)).XrefAdd();
                                                }
                                            }

                                            Count = Count + 1;
                                        }
                                        while (Count <= Last);
                                }
                                finally
                                {
                                    // FreeAndNil takes its argument by ref as object, so the list
                                    // goes through an object variable and the nulled result is
                                    // assigned back.
                                    object PagesObject = AddedPages;
                                    SBUtils.__Global.FreeAndNil(ref PagesObject);
                                    AddedPages = (SBLists.ArrayList)PagesObject;
                                }
                            }

                            if (!Sig.FEmptyField)
                            {
                                PSigObj = new TElPDFDictionary(FPDFFile);
                                PSigObj.Render = true;
                                WriteWidePropSection(ref a, Sig, PSigObj);
                                // The value dictionary is made an indirect object only after
                                // WriteWidePropSection has filled it. The resulting ObjNum and
                                // GenNum feed both the V entry here and the DocMDP entry below.
                                CreateIndirectObject(PSigObj, ref ObjNum, ref GenNum);
                                NSigObj.Add(SBUtils.__Global.BytesOfString("V"), CreateReference(ObjNum, GenNum));

                                // free ranges, we're done here.
                                if (Sig.SignatureType == 1)
                                    Sig.ClearByteRanges();
                                else if (Sig.SignatureType == 2)
                                {
                                    // The catalog's Perms dictionary is reused if present,
                                    // otherwise a new inline one is added to the catalog. Its
                                    // DocMDP entry points at the same value dictionary as V.
                                    Perms = SBPDFCore.__Global.GetDictionaryObjectFromDictionary(((TElPDFDictionary)(Catalog)), "Perms", false);
                                    if (Perms != null)
                                    {
                                        Perms.Add(SBUtils.__Global.BytesOfString("DocMDP"), CreateReference(ObjNum, GenNum));
                                        Perms.Render = true;
                                    }
                                    else
                                    {
                                        // create a new dictionary.
                                        Perms = new TElPDFDictionary(FPDFFile);
                                        Perms.Add(SBUtils.__Global.BytesOfString("DocMDP"), CreateReference(ObjNum, GenNum));
                                        Perms.Render = true;
                                        ((TElPDFDictionary)(Catalog)).Add(SBUtils.__Global.BytesOfString("Perms"), Perms);
                                    }

                                    // Adobe ignores /ID in most cases, so every annotation
                                    // that is not a signature field is tagged with a unique GUID name.
                                    Last = PageInfoCount - 1;
                                    // Every page's Annots is walked, following a reference if
                                    // there is one. Each annotation dictionary whose FT isn't Sig
                                    // and whose NM is missing or empty gets a generated GUID as
                                    // NM, and its indirect holder is passed to XrefAdd.
                                    Count = 0;
                                    if (Count <= Last)
                                        do
                                        {
                                            Item = this[Count].FPageObj.GetItemByName("Annots");
                                            if (Item is TElPDFRef && ((TElPDFRef)(Item)).Obj != null)
                                                Item = ((TElPDFRef)(Item)).Obj.Obj;

                                            if (Item is TElPDFArray)
                                            {
                                                AnnotLast = Convert.ToInt32(((TElPDFArray)(Item)).Count - 1);
                                                j = 0;
                                                if (j <= AnnotLast)
                                                    do
                                                    {
                                                        Annot = ((TElPDFArray)(Item))[j];
                                                        if (Annot is TElPDFRef && ((TElPDFRef)(Annot)).Obj != null)
                                                            Annot = ((TElPDFRef)(Annot)).Obj.Obj;

                                                        if (SBPDFCore.__Global.GetNameObjectFromDictionary(Annot as TElPDFDictionary, "FT", "", false) != "Sig"
                                                          && Annot is TElPDFDictionary)
                                                        {
                                                            NameValue = SBPDFCore.__Global.GetStringObjectFromDictionary(((TElPDFDictionary)(Annot)), "NM", false);
                                                            if ((NameValue == null ? 0 : NameValue.Length) == 0)
                                                            {
                                                                NewObject = SBPDFCore.__Global.AddStringObjectToDictionary(((TElPDFDictionary)(Annot)), "NM", SBUtils.__Global.BytesOfString(SBUtils.__Global.GenerateGUID()), TPDFStringEncoding.seBinary);
                                                                if (((TElPDFDictionary)(Annot)).Parent is TElPDFIndirect)
                                                                    ((TElPDFIndirect)(((TElPDFDictionary)(Annot)).Parent)).XrefAdd();

                                                                // The new NM string goes through EncryptCallback
                                                                // when the document is being signed and encrypted,
                                                                // or was decrypted. Names that already exist are not
                                                                // touched.
                                                                if (FSignAndEncrypt || FDecrypted)
                                                                    EncryptCallback(NewObject);
                                                            }
                                                        }

                                                        j = j + 1;
                                                    }
                                                    while (j <= AnnotLast);
                                            }

                                            Count = Count + 1;
                                        }
                                        while (Count <= Last);
                                }
                            }

                            // Leaves the loop after the first uncalculated signature has been
                            // prepared.
                            break;
                        }

                        i = i + 1;
                    }
                    while (i <= cnt);
            }
            finally
            {
                // Runs on both success and error, releasing the encoding table set up at the start
                // and the field name string.
                SBUtils.__Global.ReleaseArray(ref a.EncodingDiff);
                SBUtils.__Global.ReleaseString(ref Suffix);
            }
        }

        /// <excludecomments>Do not exclude this section from documentation as TElPDFDocument inherits from TSBControlBase which is excluded from documentation.</excludecomments>
        protected internal void WriteChunkToStream(Stream Stream, long Offset, byte[] Buffer, int StartIndex, int Size)
        {
            long initial;
            // The current position is saved, the write happens at Offset, and the position is
            // restored. A caller in the middle of a sequential write can patch an earlier range
            // without moving its cursor: at position 1000, writing 16 bytes at offset 200 fills
            // bytes 200 to 215 and leaves the position at 1000. The stream must be seekable for
            // the Position assignments. If Write throws, no finally block restores the position,
            // so it is left at the chunk.
            initial = Stream.Position;
            Stream.Position = Offset;
            Stream.Write(Buffer, StartIndex, Size);
            Stream.Position = initial;
        }

        #endregion
        #endregion
    }

}
