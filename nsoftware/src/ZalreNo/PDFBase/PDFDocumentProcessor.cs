/*
 * Moves a PDF's bytes from the caller's input (a file, a stream or a byte array) into a working
 * stream and then on to the output, and keeps track of the temporary files this needs.
 * OpenInputForReading reads the input in place. OpenInputForUpdate first copies file or stream
 * input into a temp file and works on the copy. FinalizeOutput copies the working stream to an
 * output file, a stream or outputBytes, then deletes that temp file. HandleTempStreamNeeded hands
 * out scratch streams whose file names DeleteTempFiles later removes, and a7 and a8 expose page
 * information and TempPath as named settings.
 */
using System;
namespace ZalreNo.PDFBase
{
public class PDFDocumentProcessor : sbx200hz
{
    /// <summary>
    /// a7 reports zero pages or empty page values while this is null; a9 passes it through
    /// sbx200hu.a and then sets it to null.
    /// </summary>
    protected SBPDF.TElPDFDocument document;
    /// <summary>
    /// Either the caller's inputStream, when reading in place, or a stream opened by this class;
    /// CloseWorkingStream depends on telling the two apart.
    /// </summary>
    protected System.IO.Stream workingStream;
    protected string inputFileName;
    protected string outputFileName;
    protected System.IO.Stream inputStream;
    protected System.IO.Stream outputStream;
    protected byte[] inputBytes;
    protected byte[] outputBytes;
    /// <summary>
    /// Name of the copy made by OpenInputForUpdate; FinalizeOutput deletes that file after it has
    /// handled the working stream.
    /// </summary>
    protected string tempFileName;
    protected string tempPath;
    /// <summary>
    /// File names of scratch streams created by HandleTempStreamNeeded, removed and cleared by
    /// DeleteTempFiles.
    /// </summary>
    protected SBStringList.TElStringList tempFiles;
    /// <summary>
    /// Only picks a free name, and the file is created later by File.Copy or by the stream opened
    /// on it. The base is the input file's name part, or "temp.tmp" for stream input, with its
    /// extension replaced by "tmp". While that path exists under tempPath, the extension becomes
    /// "tmp" plus a counter 1, 2, 3 and so on.
    /// </summary>
    protected void MakeTempFileName()
    {
        string baseName;
        if (!sbx200hu.u(inputFileName))
        {
            baseName = SBStrUtils.__Global.SBExtractFileName(inputFileName);
        }
        else
        {
            baseName = "temp.tmp";
        }

        tempFileName = SBStrUtils.__Global.PathConcatenate(tempPath, SBStrUtils.__Global.ReplaceExt(baseName, "tmp"));
        int counter = 0;
        while (System.IO.File.Exists(tempFileName))
        {
            counter++;
            tempFileName = SBStrUtils.__Global.PathConcatenate(tempPath, SBStrUtils.__Global.ReplaceExt(baseName, "tmp" + sbx200hu.a(counter)));
        }

    }

    /// <summary>
    /// Ignores the input name: a backslash is appended to tempPath if missing, then "sbxt", a
    /// random number formatted by IntToHex with 8 digits, and ".tmp"; on a collision the number
    /// goes up by one until the name is free.
    /// </summary>
    protected string MakeUniqueTempFileName()
    {
        string prefix = tempPath;
        if (!SBStrUtils.__Global.StringEndsWith(prefix, "\\"))
        {
            prefix = prefix + "\\";
        }

        prefix = prefix + "sbxt";
        int number = (int) SBRandom.__Global.SBRndGenerate(2147483647u);
        string fileName = prefix + SBUtils.__Global.IntToHex(number, 8) + ".tmp";
        while (System.IO.File.Exists(fileName))
        {
            number++;
            fileName = prefix + SBUtils.__Global.IntToHex(number, 8) + ".tmp";
        }

        return fileName;
    }

    /// <summary>
    /// Picks exactly one source: inputBytes is consulted only when sbx200hu.u reports true for
    /// inputFileName and inputStream is null, and a null or zero-length array there counts as no
    /// input. A file name given together with a stream is rejected, as is a named file that does
    /// not exist.
    /// </summary>
    protected void OpenInputForReading()
    {
        byte[] bytes;
        bool noInput;
        if (sbx200hu.u(inputFileName) ? inputStream == null : false)
        {
            bytes = inputBytes;
            int length;
            if (bytes != null)
            {
                length = ((System.Array) bytes).Length;
            }
            else
            {
                length = 0;
            }

            noInput = length == 0;
        }
        else
        {
            noInput = false;
        }

        if (noInput)
        {
            sbx200hu.b(1048578, "Neither input filename nor an input stream have been provided");
        }

        if (!sbx200hu.u(inputFileName) ? !(inputStream == null) : false)
        {
            sbx200hu.b(1048578, "Either input filename or input stream should be specified, but not both");
        }

        if (!sbx200hu.u(inputFileName) ? !System.IO.File.Exists(inputFileName) : false)
        {
            sbx200hu.b(26214401, "The input file does not exist");
        }

        // The caller's stream is used directly rather than copied, which is why CloseWorkingStream
        // leaves it alone.
        if (!sbx200hu.u(inputFileName))
        {
            workingStream = sbx200h1.d(inputFileName);
        }
        else
        {
            if (inputStream == null)
            {
                workingStream = sbx200h1.b(inputBytes);
            }
            else
            {
                workingStream = inputStream;
            }

        }

    }

    /// <summary>
    /// Runs the same input checks as OpenInputForReading, and also rejects an output file name
    /// given together with an output stream.
    /// </summary>
    protected void OpenInputForUpdate()
    {
        PDFDocumentProcessor self = this;
        byte[] bytes;
        bool noInput;
        if (sbx200hu.u(inputFileName) ? inputStream == null : false)
        {
            bytes = inputBytes;
            int length;
            if (bytes != null)
            {
                length = ((System.Array) bytes).Length;
            }
            else
            {
                length = 0;
            }

            noInput = length == 0;
        }
        else
        {
            noInput = false;
        }

        if (noInput)
        {
            sbx200hu.b(1048578, "Neither input filename nor an input stream have been provided");
        }

        if (!sbx200hu.u(inputFileName) ? !(inputStream == null) : false)
        {
            sbx200hu.b(1048578, "Either input filename or input stream should be specified, but not both");
        }

        if (!sbx200hu.u(inputFileName) ? !System.IO.File.Exists(inputFileName) : false)
        {
            sbx200hu.b(26214401, "The input file does not exist");
        }

        if (!sbx200hu.u(outputFileName) ? !(outputStream == null) : false)
        {
            sbx200hu.b(1048578, "Either output filename or output stream should be specified, but not both");
        }

        // Reset before the branches; byte input keeps this value and makes no copy.
        tempFileName = "";
        try 
        {
            if (!sbx200hu.u(inputFileName))
            {
                self.MakeTempFileName();
                // Overwriting copy of the input file; the working stream below is opened on the
                // copy, so later writes do not reach the original file.
                System.IO.File.Copy(inputFileName, tempFileName, true);
            }
            else
            {
                if (inputStream == null)
                {
                    tempFileName = "";
                }
                else
                {
                    self.MakeTempFileName();
                }

            }

        }
        catch (Exception ex)
        {
            // Any failure while naming or copying is handed with its exception to sbx200h1.a under
            // one message.
            sbx200h1.a(ex, "Failed to create a temporary file");
        }

        if (!sbx200hu.u(inputFileName))
        {
            workingStream = sbx200h1.a(tempFileName);
        }
        else
        {
            if (inputStream == null)
            {
                workingStream = sbx200h1.b(inputBytes);
            }
            else
            {
                // Stream input: a stream is opened on the new temp name, the whole input stream is
                // copied into it, and the position is set back to 0 so the document is read from
                // the start.
                workingStream = sbx200h1.b(tempFileName);
                SBStreams.__Global.CopyStream(inputStream, workingStream, 0, SBStreams.__Global.StreamSize(inputStream), true);
                SBStreams.__Global.SetStreamPosition(workingStream, 0);
            }

        }

    }

    /// <summary>
    /// The caller's own input stream is skipped, so only streams this class opened are passed
    /// through sbx200hu.a.
    /// </summary>
    protected void CloseWorkingStream()
    {
        if (workingStream != inputStream)
        {
            object obj = workingStream;
            sbx200hu.a(ref obj);
            workingStream = (System.IO.Stream) obj;
        }

    }

    /// <summary>
    /// With save false nothing is written, but the working stream is still passed through
    /// sbx200hu.a and the temp file deleted; with save true the output goes to outputFileName, or
    /// else to outputStream, or into outputBytes when that stream is null.
    /// </summary>
    protected void FinalizeOutput(bool save)
    {
        System.IO.Stream output;
        object obj;
        if (save)
        {
            if (!sbx200hu.u(outputFileName))
            {
                output = sbx200h1.c(outputFileName);
                // The finally passes the output file stream through sbx200hu.a even when the copy
                // fails.
                try 
                {
                    SBStreams.__Global.CopyStream(workingStream, output, 0, SBStreams.__Global.StreamSize(workingStream), false);
                }
                finally
                {
                    obj = output;
                    sbx200hu.a(ref obj);
                    output = (System.IO.Stream) obj;
                }
            }
            else
            {
                if (outputStream == null)
                {
                    outputBytes = sbx200h1.b(workingStream);
                }
                else
                {
                    SBStreams.__Global.CopyStream(workingStream, outputStream, 0, SBStreams.__Global.StreamSize(workingStream), true);
                }

            }

        }

        // The working stream, which in update mode with file or stream input was opened on
        // tempFileName, is handled before File.Delete is called on that name.
        obj = workingStream;
        sbx200hu.a(ref obj);
        workingStream = (System.IO.Stream) obj;
        if (!sbx200hu.u(tempFileName))
        {
            System.IO.File.Delete(tempFileName);
        }

    }

    /// <summary>
    /// Each name is tested with sbx200hu.l and passed to sbx200hu.k inside its own try, so a
    /// failure on one name is swallowed and the rest are still processed; the finally empties the
    /// list in every case.
    /// </summary>
    protected void DeleteTempFiles()
    {
        try 
        {
            int index;
            int end = tempFiles.Count - 1;
            index = 0;
            if (index <= end)
            {
                end++;
                do {
                    try 
                    {
                        if (sbx200hu.l(tempFiles[index]))
                        {
                            sbx200hu.k(tempFiles[index]);
                        }

                    }
                    catch (Exception)
                    {
                    }

                    index++;
                }
                while (index != end);
            }

        }
        finally
        {
            tempFiles.Clear();
        }
    }

    /// <summary>
    /// Both branches set freeOnFinish to true; when sbx200hu.u reports true for tempPath the
    /// scratch data stays in memory, otherwise a file named by MakeUniqueTempFileName is opened and
    /// its name kept for DeleteTempFiles.
    /// </summary>
    protected void HandleTempStreamNeeded(object sender, ref System.IO.Stream stream, ref bool freeOnFinish)
    {
        PDFDocumentProcessor self = this;
        if (sbx200hu.u(tempPath))
        {
            stream = new System.IO.MemoryStream();
            freeOnFinish = true;
        }
        else
        {
            string fileName = self.MakeUniqueTempFileName();
            stream = sbx200h1.b(fileName);
            freeOnFinish = true;
            tempFiles.Add(fileName);
        }

    }

    public string GetInputFile()
    {
        string value = inputFileName;
        return value;
    }

    public void SetInputFile(string value)
    {
        inputFileName = value;
    }

    public System.IO.Stream GetInputStream()
    {
        System.IO.Stream value = inputStream;
        return value;
    }

    public void SetInputStream(System.IO.Stream value)
    {
        inputStream = value;
    }

    public byte[] GetInputBytes()
    {
        byte[] value = inputBytes;
        return value;
    }

    public void SetInputBytes(byte[] value)
    {
        inputBytes = sbx200hu.a(value);
    }

    public string GetTempPath()
    {
        string value = tempPath;
        return value;
    }

    public void SetTempPath(string value)
    {
        tempPath = value;
    }

    /// <summary>
    /// Retrieves a string configuration value. Handles PageInfoCount (the number of pages of an open document), PageInfo&lt;Num&gt;&lt;Property&gt; (a property of the page with index &lt;Num&gt;, one of Width, Height, Rotate, CropBoxEmpty, CropLLX, CropLLY, CropURX, CropURY, MediaLLX, MediaLLY, MediaURX, MediaURY) and TempPath (the directory for intermediate data); other names are passed on to the base class.
    /// </summary>
    /// <param name="name">A string value containing the configuration setting name.</param>
    protected override string a7(string name)
    {
        PDFDocumentProcessor self = this;
        int pageIndex = 0;
        string rest;
        string propertyName = null;
        string result = default;
        // PageInfoCount is tested before the PageInfo prefix because it also starts with
        // "PageInfo" and would otherwise be treated as a page property.
        if (SBStrUtils.__Global.StringEquals(name, "PageInfoCount", true))
        {
            if (document == null)
            {
                result = self.f(0L);
            }
            else
            {
                result = self.f(document.PageInfoCount);
            }

        }
        else
        {
            if (SBStrUtils.__Global.StringStartsWith(name, "PageInfo", true))
            {
                if (document == null)
                {
                    // Without a document, any PageInfo name gives the bl form of an empty string,
                    // and the property name is not checked.
                    result = self.bl("");
                }
                else
                {
                    // Strips the 8 characters of "PageInfo": "PageInfo2Width" leaves "2Width",
                    // which is passed with the page count to sbx200ip.a to fill pageIndex and
                    // propertyName.
                    rest = SBStrUtils.__Global.StringRemove(name, 0, 8);
                    sbx200ip.a(rest, document.PageInfoCount, ref pageIndex, ref propertyName);
                    if (SBStrUtils.__Global.StringEqualsIgnoreCase(propertyName, "Width"))
                    {
                        result = self.f(document[pageIndex].Width);
                    }
                    else
                    {
                        if (SBStrUtils.__Global.StringEqualsIgnoreCase(propertyName, "Height"))
                        {
                            result = self.f(document[pageIndex].Height);
                        }
                        else
                        {
                            if (SBStrUtils.__Global.StringEqualsIgnoreCase(propertyName, "Rotate"))
                            {
                                result = self.f(document[pageIndex].Rotate);
                            }
                            else
                            {
                                if (SBStrUtils.__Global.StringEqualsIgnoreCase(propertyName, "CropBoxEmpty"))
                                {
                                    result = self.ai(document[pageIndex].CropBoxEmpty());
                                }
                                else
                                {
                                    // Box coordinates are rounded with Math.Round, which by
                                    // default rounds halves to the even integer, so 10.5 gives 10
                                    // and 11.5 gives 12.
                                    if (SBStrUtils.__Global.StringEqualsIgnoreCase(propertyName, "CropLLX"))
                                    {
                                        result = self.f((int) Math.Round(document[pageIndex].CropLLX));
                                    }
                                    else
                                    {
                                        if (SBStrUtils.__Global.StringEqualsIgnoreCase(propertyName, "CropLLY"))
                                        {
                                            result = self.f((int) Math.Round(document[pageIndex].CropLLY));
                                        }
                                        else
                                        {
                                            if (SBStrUtils.__Global.StringEqualsIgnoreCase(propertyName, "CropURX"))
                                            {
                                                result = self.f((int) Math.Round(document[pageIndex].CropURX));
                                            }
                                            else
                                            {
                                                if (SBStrUtils.__Global.StringEqualsIgnoreCase(propertyName, "CropURY"))
                                                {
                                                    result = self.f((int) Math.Round(document[pageIndex].CropURY));
                                                }
                                                else
                                                {
                                                    if (SBStrUtils.__Global.StringEqualsIgnoreCase(propertyName, "MediaLLX"))
                                                    {
                                                        result = self.f((int) Math.Round(document[pageIndex].MediaLLX));
                                                    }
                                                    else
                                                    {
                                                        if (SBStrUtils.__Global.StringEqualsIgnoreCase(propertyName, "MediaLLY"))
                                                        {
                                                            result = self.f((int) Math.Round(document[pageIndex].MediaLLY));
                                                        }
                                                        else
                                                        {
                                                            if (SBStrUtils.__Global.StringEqualsIgnoreCase(propertyName, "MediaURX"))
                                                            {
                                                                result = self.f((int) Math.Round(document[pageIndex].MediaURX));
                                                            }
                                                            else
                                                            {
                                                                if (SBStrUtils.__Global.StringEqualsIgnoreCase(propertyName, "MediaURY"))
                                                                {
                                                                    result = self.f((int) Math.Round(document[pageIndex].MediaURY));
                                                                }
                                                                else
                                                                {
                                                                    // An unknown property name reaches sbx200hu.b with
                                                                    // code 1048580, and result keeps its default.
                                                                    sbx200hu.b(1048580, "Invalid property name");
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
            else
            {
                if (SBStrUtils.__Global.StringEquals(name, "TempPath", true))
                {
                    result = self.bl(self.ReadTempPath());
                }
                else
                {
                    result = base.a7(name);
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Sets a string configuration value. Handles TempPath, the directory where intermediate data is saved during writing or signing; other names are passed on to the base class.
    /// </summary>
    /// <param name="name">A string value containing the configuration setting name.</param>
    /// <param name="value">A string containing the value to set.</param>
    protected override void a8(string name, string value)
    {
        PDFDocumentProcessor self = this;
        if (SBStrUtils.__Global.StringEquals(name, "TempPath", true))
        {
            // The value goes through bm and then SetTempPath, so a7 later returns it via
            // ReadTempPath.
            self.WriteTempPath(self.bm(value));
        }
        else
        {
            base.a8(name, value);
        }

    }

    [System.Runtime.CompilerServices.SpecialName]
    protected string ReadTempPath()
    {
        PDFDocumentProcessor self = this;
        return self.GetTempPath();
    }

    [System.Runtime.CompilerServices.SpecialName]
    protected void WriteTempPath(string value)
    {
        PDFDocumentProcessor self = this;
        self.SetTempPath(value);
    }

    public PDFDocumentProcessor(object owner, object context) : base(owner, context)
    {
        // Starting state: no document and no streams, empty names, and an empty tempFiles list.
        document = null;
        workingStream = null;
        inputFileName = "";
        outputFileName = "";
        inputStream = null;
        outputStream = null;
        tempFileName = "";
        tempPath = "";
        tempFiles = new SBStringList.TElStringList();
    }

    public override void a9()
    {
        // DeleteTempFiles must run before tempFiles itself is passed through sbx200hu.a, because
        // it reads the list; the document field is handled first and then set to null, and base.a9
        // runs last.
        PDFDocumentProcessor self = this;
        object obj = document;
        sbx200hu.a(ref obj);
        document = (SBPDF.TElPDFDocument) obj;
        self.DeleteTempFiles();
        obj = tempFiles;
        sbx200hu.a(ref obj);
        tempFiles = (SBStringList.TElStringList) obj;
        document = null;
        base.a9();
    }

}
}
