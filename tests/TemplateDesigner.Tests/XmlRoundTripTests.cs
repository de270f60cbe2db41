/*
 * Writes PrintTemplate objects to XML files through PrintTemplateDataWriterProvider and reads them
 * back through PrintTemplateDataReaderProvider, both built over an XmlPrintTemplateSerializer.
 * Sample builds a five-element template with one element of each kind. The other test classes
 * reuse it, and each call returns a new instance that they can change. The tests check that
 * element types and set values survive a round trip, that the writer refuses a path whose folder
 * is absent, and that the reader refuses XML that is not a template.
 */
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Common.Models.XML;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Common.Models.XML.Bases;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.IO;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.IO.Serializers;
using Xunit;

namespace TemplateDesigner.Tests;

public class XmlRoundTripTests
{
    internal static PrintTemplate Sample() => new()
    {
        TemplateName = "Etykieta testowa",
        TemplateType = "Etykieta RPW",
        DesignWidth = 80,
        DesignHeight = 50,
        TemplateObjects = new List<TemplateObjectBase>
        {
            new TextBoxTemplateObject { FragmentName = "Numer", FragmentType = "Text", Content = "@NumerRPW@ @NazwaInstytucji@ @DataWplywu@", FontSize = "Rozmiar 2", IsBold = true, Rotation = "90", StartPositionX = 10, StartPositionY = 20 },
            new BarCodeTemplateObject { FragmentName = "Kod", FragmentType = "BarCode", Content = "@KodKreskowy@", Scale = 2, NarrowBarWidth = 2, BarHeight = 80 },
            new QRCodeTemplateObject { FragmentName = "QR", FragmentType = "QRCode", Content = "@KodKreskowy@", Model = "Model 2", Scale = 3 },
            new LineTemplateObject { FragmentName = "Linia", FragmentType = "Line", EndingPositionX = 100, EndingPositionY = 0, LineThickness = 2 },
            new RectangleTemplateObject { FragmentName = "Ramka", FragmentType = "Rectangle", StartPositionX = 1, StartPositionY = 1, EndingPositionX = 300, EndingPositionY = 200, LineThickness = 3 },
        }
    };

    [Fact]
    public async Task WrittenTemplate_IsReadBack_WithEveryElement()
    {
        var serializer = new XmlPrintTemplateSerializer();
        var dir = Directory.CreateTempSubdirectory().FullName;
        // This overload takes the folder and the file name separately; Writer_RefusesMissingFolder
        // uses the single-path form.
        await new PrintTemplateDataWriterProvider(serializer).WriteFileAsync(dir, "szablon.xml", Sample());

        // Reads back the file just written, so the check covers what reached the disk, not the
        // object in memory.
        var read = (PrintTemplate)await new PrintTemplateDataReaderProvider(serializer).ReadDataFromFileAsync(Path.Combine(dir, "szablon.xml"));

        Assert.Contains("<Template", File.ReadAllText(Path.Combine(dir, "szablon.xml")));
        Assert.Equal(("Etykieta testowa", "Etykieta RPW", 80, 50), (read.TemplateName, read.TemplateType, read.DesignWidth, read.DesignHeight));
        // Order and concrete types must both survive, so the file has to record each element's
        // kind.
        Assert.Equal(new[] { typeof(TextBoxTemplateObject), typeof(BarCodeTemplateObject), typeof(QRCodeTemplateObject), typeof(LineTemplateObject), typeof(RectangleTemplateObject) },
            read.TemplateObjects.Select(x => x.GetType()));
        var text = (TextBoxTemplateObject)read.TemplateObjects[0];
        Assert.Equal(("@NumerRPW@ @NazwaInstytucji@ @DataWplywu@", "Rozmiar 2", true, "90", 10, 20), (text.Content, text.FontSize, text.IsBold, text.Rotation, text.StartPositionX, text.StartPositionY));
        var bar = (BarCodeTemplateObject)read.TemplateObjects[1];
        // The d suffixes make the expected tuple hold doubles, since a tuple of ints would not
        // equal one of doubles.
        Assert.Equal((2d, 2d, 80d), (bar.Scale, bar.NarrowBarWidth, bar.BarHeight));
        var qr = (QRCodeTemplateObject)read.TemplateObjects[2];
        Assert.Equal(("Model 2", 3d), (qr.Model, qr.Scale));
        var rect = (RectangleTemplateObject)read.TemplateObjects[4];
        Assert.Equal((300, 200, 3), (rect.EndingPositionX, rect.EndingPositionY, rect.LineThickness));
    }

    [Fact]
    public async Task Writer_RefusesMissingFolder()
    {
        // A fresh GUID folder under the temp path, which nothing creates.
        var missing = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "a.xml");
        await Assert.ThrowsAsync<DirectoryNotFoundException>(() => new PrintTemplateDataWriterProvider(new XmlPrintTemplateSerializer()).WriteFileAsync(missing, Sample()));
    }

    [Fact]
    public async Task Reader_RefusesTextThatIsNotATemplate()
    {
        await Assert.ThrowsAsync<InvalidOperationException>(() => new PrintTemplateDataReaderProvider(new XmlPrintTemplateSerializer()).ReadDataFromRawDataAsync("<Other/>"));
    }
}
