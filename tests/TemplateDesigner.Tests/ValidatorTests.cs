/*
 * Checks FluentValidationGeneralTemplateValidator against fresh copies of the shared sample
 * template, each test breaking one part. Validate returns its messages as one string, empty when
 * all rules pass, one message per line. The tests therefore count lines or search for property
 * names. ValidateAndThrow raises FluentValidation's ValidationException instead. Required metatags
 * come from MetaTagDataBase by template type.
 */
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Common.Models.XML;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Common.Models.XML.Bases;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.IO;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Validation;
using Xunit;

namespace TemplateDesigner.Tests;

public class ValidatorTests
{
    /// <summary>
    /// xUnit builds a new class instance for each test, so each test gets its own validator.
    /// </summary>
    private readonly FluentValidationGeneralTemplateValidator validator = new();

    [Fact]
    public void CompleteTemplate_IsValid()
    {
        // An empty string means every rule passed for the complete sample.
        Assert.Equal(string.Empty, validator.Validate(XmlRoundTripTests.Sample()));
    }

    [Fact]
    public void RequiredMetatagMissing_IsReported()
    {
        var template = XmlRoundTripTests.Sample();
        ((TextBoxTemplateObject)template.TemplateObjects[0]).Content = "@NumerRPW@";   // NazwaInstytucji, DataWplywu gone

        var result = validator.Validate(template);

        // The sample's text held three tags; keeping only @NumerRPW@ drops two required ones.
        // KodKreskowy still appears in the barcode and QR code, so it adds no message.
        Assert.Equal(2, result.Split('\n', StringSplitOptions.RemoveEmptyEntries).Count(x => x.Contains("Required replacement")));
    }

    [Fact]
    public void RequiredMetatags_ComeFromTheTypesDisplayName()
    {
        Assert.Equal(new[] { "NumerRPW", "KodKreskowy", "NazwaInstytucji", "DataWplywu" }, MetaTagDataBase.GetRequiredTemplateReplacements("Etykieta RPW"));
        // "Etykieta R" gives no tags, so a prefix of the type name does not match it.
        Assert.Empty(MetaTagDataBase.GetRequiredTemplateReplacements("Etykieta R"));
    }

    [Fact]
    public void EmptyNameTypeAndSize_AreRefused_NotThrown()
    {
        var template = XmlRoundTripTests.Sample();
        template.TemplateName = "";
        template.TemplateType = "";
        // Three broken fields at once, each expected as its own message rather than an exception.
        template.DesignWidth = 0;

        var result = validator.Validate(template);

        Assert.Contains("Template Name", result);
        Assert.Contains("Template Type", result);
        Assert.Contains("Design Width", result);
    }

    [Fact]
    public void EmptyTemplate_IsRefused()
    {
        var template = XmlRoundTripTests.Sample();
        template.TemplateObjects.Clear();
        Assert.Contains("Template Objects", validator.Validate(template));
    }

    /// <summary>
    /// The sample's own scale of 2 passes, while both values here must name Scale in the result.
    /// </summary>
    [Theory]
    [InlineData(1.0, "Scale")]          // scale below 2
    [InlineData(6.0, "Scale")]          // scale above 5
    public void BarCodeOutOfRange_IsReported(double scale, string property)
    {
        var template = XmlRoundTripTests.Sample();
        ((BarCodeTemplateObject)template.TemplateObjects[1]).Scale = scale;
        Assert.Contains(property, validator.Validate(template));
    }

    [Fact]
    public void ElementChecks_NameTheFragment()
    {
        var objects = new List<TemplateObjectBase>
        {
            new LineTemplateObject { FragmentName = "L1", FragmentType = "Line", StartPositionX = 50, EndingPositionX = 10, LineThickness = 0 },
            new TextBoxTemplateObject { FragmentName = "T1", FragmentType = "Text", Content = "x", FontSize = "Rozmiar 9", Rotation = "45" },
        };

        // The list overload checks the elements alone and heads each faulty one with its type and
        // quoted name.
        var result = validator.Validate(objects);

        Assert.Contains("Line \"L1\" posiada błędy", result);
        Assert.Contains("Text \"T1\" posiada błędy", result);
        // Six lines: for each of the two elements, one heading line and two error lines.
        Assert.Equal(2 + 2 + 2, result.Split('\n', StringSplitOptions.RemoveEmptyEntries).Length);
    }

    [Fact]
    public void ValidateAndThrow_ThrowsOnInvalid()
    {
        var template = XmlRoundTripTests.Sample();
        template.DesignHeight = 0;
        // A zero height alone is enough for ValidateAndThrow to throw.
        Assert.Throws<FluentValidation.ValidationException>(() => validator.ValidateAndThrow(template));
    }
}
