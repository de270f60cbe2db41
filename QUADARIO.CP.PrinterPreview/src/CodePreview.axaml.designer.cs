using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;

namespace QUADARIO.CP.PrinterPreview;

public partial class CodePreview
{
    [GeneratedCode("Avalonia.Generators.NameGenerator.InitializeComponentCodeGenerator", "11.1.5.0")]
    internal global::Avalonia.Controls.ItemsRepeater ErrorsNotVisible;

    [GeneratedCode("Avalonia.Generators.NameGenerator.InitializeComponentCodeGenerator", "11.1.5.0")]
    internal global::Avalonia.Controls.Grid ViewPanel;

    [GeneratedCode("Avalonia.Generators.NameGenerator.InitializeComponentCodeGenerator", "11.1.5.0")]
    internal global::Avalonia.Controls.ProgressBar Progression;

    [GeneratedCode("Avalonia.Generators.NameGenerator.InitializeComponentCodeGenerator", "11.1.5.0")]
    internal global::Avalonia.Controls.ComboBox Providers;

    [GeneratedCode("Avalonia.Generators.NameGenerator.InitializeComponentCodeGenerator", "11.1.5.0")]
    internal global::Avalonia.Controls.ComboBox WidthAndHeight;

    [GeneratedCode("Avalonia.Generators.NameGenerator.InitializeComponentCodeGenerator", "11.1.5.0")]
    internal global::Avalonia.Controls.ComboBox Density;

    [GeneratedCode("Avalonia.Generators.NameGenerator.InitializeComponentCodeGenerator", "11.1.5.0")]
    internal global::Avalonia.Controls.Label SizeOfImage;

    [GeneratedCode("Avalonia.Generators.NameGenerator.InitializeComponentCodeGenerator", "11.1.5.0")]
    internal global::Avalonia.Controls.ItemsRepeater Errors;

    [GeneratedCode("Avalonia.Generators.NameGenerator.InitializeComponentCodeGenerator", "11.1.5.0")]
    internal global::Avalonia.Controls.Border ImageBorder;

    [GeneratedCode("Avalonia.Generators.NameGenerator.InitializeComponentCodeGenerator", "11.1.5.0")]
    internal global::Avalonia.Controls.Image Image;

    [GeneratedCode("Avalonia.Generators.NameGenerator.InitializeComponentCodeGenerator", "11.1.5.0")]
    [ExcludeFromCodeCoverage]
    public void InitializeComponent(bool loadXaml = true)
    {
        if (loadXaml)
        {
            global::Avalonia.Markup.Xaml.AvaloniaXamlLoader.Load(this);
        }

        var nameScope = global::Avalonia.Controls.NameScopeExtensions.FindNameScope(this);
        ErrorsNotVisible = nameScope?.Find<global::Avalonia.Controls.ItemsRepeater>("ErrorsNotVisible");
        ViewPanel = nameScope?.Find<global::Avalonia.Controls.Grid>("ViewPanel");
        Progression = nameScope?.Find<global::Avalonia.Controls.ProgressBar>("Progression");
        Providers = nameScope?.Find<global::Avalonia.Controls.ComboBox>("Providers");
        WidthAndHeight = nameScope?.Find<global::Avalonia.Controls.ComboBox>("WidthAndHeight");
        Density = nameScope?.Find<global::Avalonia.Controls.ComboBox>("Density");
        SizeOfImage = nameScope?.Find<global::Avalonia.Controls.Label>("SizeOfImage");
        Errors = nameScope?.Find<global::Avalonia.Controls.ItemsRepeater>("Errors");
        ImageBorder = nameScope?.Find<global::Avalonia.Controls.Border>("ImageBorder");
        Image = nameScope?.Find<global::Avalonia.Controls.Image>("Image");
    }
}
