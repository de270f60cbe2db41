namespace ZalreNo.PDFBase
{
/// <summary>
/// Eight permission flags. A new instance allows everything until LoadFrom copies in a document's
/// or recipient's permissions.
/// </summary>
[sbx200ho("PDFPermissions", 2052, "")]
public class PDFPermissions : sbx200ge
{
    protected bool annotations;
    protected bool assemble;
    protected bool modify;
    protected bool extract;
    protected bool extractAcc;
    protected bool fillInForms;
    protected bool lowQualityPrint;
    protected bool highQualityPrint;
    /// <summary>
    /// Indicates whether the document's annotations can be changed or anotations can be added.
    /// </summary>
    public bool GetAnnotations()
    {
        bool value = annotations;
        return value;
    }

    /// <summary>
    /// Indicates whether the document's annotations can be changed or anotations can be added.
    /// </summary>
    public void SetAnnotations(bool value)
    {
        annotations = value;
    }

    /// <summary>
    /// Indicates whether it is allowed to insert, rotate, or delete pages.
    /// </summary>
    public bool GetAssemble()
    {
        bool value = assemble;
        return value;
    }

    /// <summary>
    /// Indicates whether it is allowed to insert, rotate, or delete pages.
    /// </summary>
    public void SetAssemble(bool value)
    {
        assemble = value;
    }

    /// <summary>
    /// Indicates whether the document can be modified in other ways.
    /// </summary>
    public bool GetModify()
    {
        bool value = modify;
        return value;
    }

    /// <summary>
    /// Indicates whether the document can be modified in other ways.
    /// </summary>
    public void SetModify(bool value)
    {
        modify = value;
    }

    /// <summary>
    /// Indicates whether the document's contents can be copied.
    /// </summary>
    public bool GetExtract()
    {
        bool value = extract;
        return value;
    }

    /// <summary>
    /// Indicates whether the document's contents can be copied.
    /// </summary>
    public void SetExtract(bool value)
    {
        extract = value;
    }

    /// <summary>
    /// Indicates whether accessibility tools can extract the text.
    /// </summary>
    public bool GetExtractAcc()
    {
        bool value = extractAcc;
        return value;
    }

    /// <summary>
    /// Indicates whether accessibility tools can extract the text.
    /// </summary>
    public void SetExtractAcc(bool value)
    {
        extractAcc = value;
    }

    /// <summary>
    /// Indicates whether users can fill in document forms.
    /// </summary>
    public bool GetFillInForms()
    {
        bool value = fillInForms;
        return value;
    }

    /// <summary>
    /// Indicates whether users can fill in document forms.
    /// </summary>
    public void SetFillInForms(bool value)
    {
        fillInForms = value;
    }

    /// <summary>
    /// Indicates whether low quality print is allowed.
    /// </summary>
    public bool GetLowQualityPrint()
    {
        bool value = lowQualityPrint;
        return value;
    }

    /// <summary>
    /// Indicates whether low quality print is allowed.
    /// </summary>
    public void SetLowQualityPrint(bool value)
    {
        lowQualityPrint = value;
    }

    /// <summary>
    /// Indicates whether high quality print is allowed.
    /// </summary>
    public bool GetHighQualityPrint()
    {
        bool value = highQualityPrint;
        return value;
    }

    /// <summary>
    /// Indicates whether high quality print is allowed.
    /// </summary>
    public void SetHighQualityPrint(bool value)
    {
        highQualityPrint = value;
    }

    public PDFPermissions()
    {
        annotations = true;
        assemble = true;
        modify = true;
        extract = true;
        extractAcc = true;
        fillInForms = true;
        lowQualityPrint = true;
        highQualityPrint = true;
    }

    public override void a9()
    {
        base.a9();
    }

    /// <summary>
    /// Copies the permissions to a PDF permissions object.
    /// </summary>
    public void SaveTo(SBPDFUtils.TElPDFPermissions target)
    {
        target.Annotations = annotations;
        target.Assemble = assemble;
        target.Modify = modify;
        target.Extract = extract;
        target.ExtractAcc = extractAcc;
        target.FillInForms = fillInForms;
        target.LowQualityPrint = lowQualityPrint;
        target.HighQualityPrint = highQualityPrint;
    }

    /// <summary>
    /// Copies the permissions from a PDF permissions object.
    /// </summary>
    public void LoadFrom(SBPDFUtils.TElPDFPermissions source)
    {
        annotations = source.Annotations;
        assemble = source.Assemble;
        modify = source.Modify;
        extract = source.Extract;
        extractAcc = source.ExtractAcc;
        fillInForms = source.FillInForms;
        lowQualityPrint = source.LowQualityPrint;
        highQualityPrint = source.HighQualityPrint;
    }

}
}
