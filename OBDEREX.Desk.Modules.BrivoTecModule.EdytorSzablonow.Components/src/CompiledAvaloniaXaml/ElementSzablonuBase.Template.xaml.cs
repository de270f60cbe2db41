/*
 * Builds the visual tree for a control template and returns its root Grid. The templated parent
 * exposes NazwaProperty, TypProperty, PozycjaXProperty, PozycjaYProperty and OpisProperty. The
 * tree is one Expander. Its header is a two-row grid of labels that show those values through
 * template bindings. Its body holds text editors for Nazwa and Opis, two numeric editors bound
 * two-way to PozycjaX and PozycjaY, and a presenter for the parent's own Content. Each element is
 * opened with BeginInit, attached to its parent before its properties are set, and closed
 * innermost first, while the context's parent stack is pushed and popped in strict reverse order.
 */
using System.ComponentModel;

namespace CompiledAvaloniaXaml
{
    public partial class c
    {
        private partial class XamlClosure_1
        {
            /// <summary>
            /// Every call creates a fresh set of elements from the service provider it is given, so
            /// each control using the template gets its own tree and no element is shared between
            /// instances.
            /// </summary>
            public static object Build_1(global::System.IServiceProvider serviceProvider)
            {
                // The context wraps the service provider and carries the parent stack, the name
                // scope and the target-property slot that the binding extensions further down
                // read.
                var context = CreateContext(serviceProvider);
                // The root is stored on the context before any child exists, so it can be reached
                // through the context during construction.
                context.IntermediateRoot = new global::Avalonia.Controls.Grid();
                object root = context.IntermediateRoot;
                ((ISupportInitialize)root).BeginInit();
                var rootGrid = (global::Avalonia.Controls.Grid)root;
                // First push on the parent stack; its matching pop is the last one, just before
                // EndInit on the root.
                context.PushParent(rootGrid);
                var rootRows = new global::Avalonia.Controls.RowDefinitions();
                // A single star row takes the full height, so the expander in row 0 gets all the
                // space the root is given.
                rootRows.Capacity = 1;
                rootRows.Add(new global::Avalonia.Controls.RowDefinition(new global::Avalonia.Controls.GridLength(1D, global::Avalonia.Controls.GridUnitType.Star)));
                rootGrid.RowDefinitions = rootRows;

                // Expander
                var expander = new global::Avalonia.Controls.Expander();
                ((ISupportInitialize)expander).BeginInit();
                rootGrid.Children.Add(expander);
                context.PushParent(expander);
                // Template priority, used for every value set here, ranks above style setters and
                // below local values in Avalonia. Styles chosen by the class names below therefore
                // cannot move these elements, but a local value set on them later would.
                expander.SetValue(global::Avalonia.Controls.Grid.RowProperty, 0, global::Avalonia.Data.BindingPriority.Template);
                // Stretch makes the expander, and with it the header grid, take the full width of
                // the root instead of sizing to its content.
                expander.SetValue(global::Avalonia.Layout.Layoutable.HorizontalAlignmentProperty, global::Avalonia.Layout.HorizontalAlignment.Stretch, global::Avalonia.Data.BindingPriority.Template);

                // Header
                var headerGrid = new global::Avalonia.Controls.Grid();
                ((ISupportInitialize)headerGrid).BeginInit();
                // The grid becomes the Expander's header, which stays visible while the body is
                // collapsed, so the labels in it sum up the element without opening it.
                expander.SetValue(global::Avalonia.Controls.Primitives.HeaderedContentControl.HeaderProperty, (object)headerGrid, global::Avalonia.Data.BindingPriority.Template);
                var headerColumns = new global::Avalonia.Controls.ColumnDefinitions();
                // Eleven columns. Column 0 is star and takes whatever is left; columns 1 and 8 are
                // fixed 10 px gaps; the rest are Auto and size to their content. Example: at 400
                // px wide with Auto columns needing 180 px, column 0 gets 400 − 20 − 180 = 210 px.
                headerColumns.Capacity = 11;
                headerColumns.Add(new global::Avalonia.Controls.ColumnDefinition(new global::Avalonia.Controls.GridLength(1D, global::Avalonia.Controls.GridUnitType.Star)));
                headerColumns.Add(new global::Avalonia.Controls.ColumnDefinition(new global::Avalonia.Controls.GridLength(10D, global::Avalonia.Controls.GridUnitType.Pixel)));
                headerColumns.Add(new global::Avalonia.Controls.ColumnDefinition(new global::Avalonia.Controls.GridLength(0D, global::Avalonia.Controls.GridUnitType.Auto)));
                headerColumns.Add(new global::Avalonia.Controls.ColumnDefinition(new global::Avalonia.Controls.GridLength(0D, global::Avalonia.Controls.GridUnitType.Auto)));
                headerColumns.Add(new global::Avalonia.Controls.ColumnDefinition(new global::Avalonia.Controls.GridLength(0D, global::Avalonia.Controls.GridUnitType.Auto)));
                headerColumns.Add(new global::Avalonia.Controls.ColumnDefinition(new global::Avalonia.Controls.GridLength(0D, global::Avalonia.Controls.GridUnitType.Auto)));
                headerColumns.Add(new global::Avalonia.Controls.ColumnDefinition(new global::Avalonia.Controls.GridLength(0D, global::Avalonia.Controls.GridUnitType.Auto)));
                headerColumns.Add(new global::Avalonia.Controls.ColumnDefinition(new global::Avalonia.Controls.GridLength(0D, global::Avalonia.Controls.GridUnitType.Auto)));
                headerColumns.Add(new global::Avalonia.Controls.ColumnDefinition(new global::Avalonia.Controls.GridLength(10D, global::Avalonia.Controls.GridUnitType.Pixel)));
                headerColumns.Add(new global::Avalonia.Controls.ColumnDefinition(new global::Avalonia.Controls.GridLength(0D, global::Avalonia.Controls.GridUnitType.Auto)));
                headerColumns.Add(new global::Avalonia.Controls.ColumnDefinition(new global::Avalonia.Controls.GridLength(0D, global::Avalonia.Controls.GridUnitType.Auto)));
                headerGrid.ColumnDefinitions = headerColumns;
                var headerRows = new global::Avalonia.Controls.RowDefinitions();
                // Two equal star rows: row 0 holds the name, type and coordinates, and row 1 holds
                // the description.
                headerRows.Capacity = 2;
                headerRows.Add(new global::Avalonia.Controls.RowDefinition(new global::Avalonia.Controls.GridLength(1D, global::Avalonia.Controls.GridUnitType.Star)));
                headerRows.Add(new global::Avalonia.Controls.RowDefinition(new global::Avalonia.Controls.GridLength(1D, global::Avalonia.Controls.GridUnitType.Star)));
                headerGrid.RowDefinitions = headerRows;

                var nameLabel = new global::Avalonia.Controls.Label();
                ((ISupportInitialize)nameLabel).BeginInit();
                headerGrid.Children.Add(nameLabel);
                nameLabel.SetValue(global::Avalonia.Controls.Grid.RowProperty, 0, global::Avalonia.Data.BindingPriority.Template);
                nameLabel.SetValue(global::Avalonia.Controls.Grid.ColumnProperty, 0, global::Avalonia.Data.BindingPriority.Template);
                nameLabel.Classes.Add("CenterLeft");
                nameLabel.Classes.Add("Bold");
                // The label takes NazwaProperty from the templated parent, the same source the
                // Nazwa text box in the body uses.
                XamlDynamicSetters.aa(nameLabel, global::Avalonia.Data.BindingPriority.Template, new global::Avalonia.Data.TemplateBinding(global::OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Components.Templates.ElementSzablonuBase.NazwaProperty).ProvideValue());
                ((ISupportInitialize)nameLabel).EndInit();

                var typeLabel = new global::Avalonia.Controls.Label();
                ((ISupportInitialize)typeLabel).BeginInit();
                headerGrid.Children.Add(typeLabel);
                typeLabel.SetValue(global::Avalonia.Controls.Grid.RowProperty, 0, global::Avalonia.Data.BindingPriority.Template);
                // Column 2 is the first Auto column after the 10 px gap, so the type sits just
                // right of the star area that holds the name.
                typeLabel.SetValue(global::Avalonia.Controls.Grid.ColumnProperty, 2, global::Avalonia.Data.BindingPriority.Template);
                typeLabel.Classes.Add("ContentCenter");
                typeLabel.Classes.Add("CenterRight");
                typeLabel.Classes.Add("Radius");
                typeLabel.Classes.Add("Roz");
                typeLabel.Classes.Add("WidthTyp");
                // TypProperty is only shown in the header; no editor in the body is bound to it.
                XamlDynamicSetters.aa(typeLabel, global::Avalonia.Data.BindingPriority.Template, new global::Avalonia.Data.TemplateBinding(global::OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Components.Templates.ElementSzablonuBase.TypProperty).ProvideValue());
                ((ISupportInitialize)typeLabel).EndInit();

                var xCaptionLabel = new global::Avalonia.Controls.Label();
                ((ISupportInitialize)xCaptionLabel).BeginInit();
                headerGrid.Children.Add(xCaptionLabel);
                xCaptionLabel.SetValue(global::Avalonia.Controls.Grid.RowProperty, 0, global::Avalonia.Data.BindingPriority.Template);
                xCaptionLabel.SetValue(global::Avalonia.Controls.Grid.ColumnProperty, 3, global::Avalonia.Data.BindingPriority.Template);
                xCaptionLabel.Classes.Add("ContentCenter");
                xCaptionLabel.Classes.Add("CenterRight");
                // The caption is a fixed string rather than a binding; it sits in column 3,
                // directly left of the X value in column 4.
                xCaptionLabel.SetValue(global::Avalonia.Controls.ContentControl.ContentProperty, (object)"X :", global::Avalonia.Data.BindingPriority.Template);
                ((ISupportInitialize)xCaptionLabel).EndInit();

                var xValueLabel = new global::Avalonia.Controls.Label();
                ((ISupportInitialize)xValueLabel).BeginInit();
                headerGrid.Children.Add(xValueLabel);
                xValueLabel.SetValue(global::Avalonia.Controls.Grid.RowProperty, 0, global::Avalonia.Data.BindingPriority.Template);
                xValueLabel.SetValue(global::Avalonia.Controls.Grid.ColumnProperty, 4, global::Avalonia.Data.BindingPriority.Template);
                // The name is set on the label and also registered in the template's name scope,
                // so a lookup of "XValue" in this template returns this label. The Y value label
                // gets neither and cannot be found that way.
                xValueLabel.Name = "XValue";
                context.AvaloniaNameScope.Register("XValue", xValueLabel);
                xValueLabel.Classes.Add("ContentStretchCenter");
                xValueLabel.Classes.Add("CenterRight");
                xValueLabel.Classes.Add("Radius");
                xValueLabel.Classes.Add("FioletJasny");
                xValueLabel.Classes.Add("WidthNaglowek");
                // The label shows PozycjaX, which the numeric editor in the body writes back
                // two-way, so edits there reach the value this label reads.
                XamlDynamicSetters.aa(xValueLabel, global::Avalonia.Data.BindingPriority.Template, new global::Avalonia.Data.TemplateBinding(global::OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Components.Templates.ElementSzablonuBase.PozycjaXProperty).ProvideValue());
                ((ISupportInitialize)xValueLabel).EndInit();

                var yCaptionLabel = new global::Avalonia.Controls.Label();
                ((ISupportInitialize)yCaptionLabel).BeginInit();
                headerGrid.Children.Add(yCaptionLabel);
                yCaptionLabel.SetValue(global::Avalonia.Controls.Grid.RowProperty, 0, global::Avalonia.Data.BindingPriority.Template);
                yCaptionLabel.SetValue(global::Avalonia.Controls.Grid.ColumnProperty, 5, global::Avalonia.Data.BindingPriority.Template);
                yCaptionLabel.Classes.Add("ContentCenter");
                yCaptionLabel.Classes.Add("CenterRight");
                yCaptionLabel.SetValue(global::Avalonia.Controls.ContentControl.ContentProperty, (object)"Y :", global::Avalonia.Data.BindingPriority.Template);
                ((ISupportInitialize)yCaptionLabel).EndInit();

                var yValueLabel = new global::Avalonia.Controls.Label();
                ((ISupportInitialize)yValueLabel).BeginInit();
                headerGrid.Children.Add(yValueLabel);
                yValueLabel.SetValue(global::Avalonia.Controls.Grid.RowProperty, 0, global::Avalonia.Data.BindingPriority.Template);
                yValueLabel.SetValue(global::Avalonia.Controls.Grid.ColumnProperty, 6, global::Avalonia.Data.BindingPriority.Template);
                yValueLabel.Classes.Add("ContentStretchCenter");
                yValueLabel.Classes.Add("CenterRight");
                yValueLabel.Classes.Add("Radius");
                yValueLabel.Classes.Add("FioletJasny");
                yValueLabel.Classes.Add("WidthNaglowek");
                // Same as the X value label but fed from PozycjaYProperty.
                XamlDynamicSetters.aa(yValueLabel, global::Avalonia.Data.BindingPriority.Template, new global::Avalonia.Data.TemplateBinding(global::OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Components.Templates.ElementSzablonuBase.PozycjaYProperty).ProvideValue());
                ((ISupportInitialize)yValueLabel).EndInit();

                var descriptionLabel = new global::Avalonia.Controls.Label();
                ((ISupportInitialize)descriptionLabel).BeginInit();
                headerGrid.Children.Add(descriptionLabel);
                descriptionLabel.SetValue(global::Avalonia.Controls.Grid.RowProperty, 1, global::Avalonia.Data.BindingPriority.Template);
                descriptionLabel.SetValue(global::Avalonia.Controls.Grid.ColumnProperty, 0, global::Avalonia.Data.BindingPriority.Template);
                descriptionLabel.Classes.Add("ContentCenterStretch");
                descriptionLabel.Classes.Add("CenterStretch");
                descriptionLabel.Classes.Add("KolorOpis");
                // A span of 10 starting at column 0 covers columns 0 through 9 of row 1, so the
                // description runs under the name, type and both coordinates; column 10 is outside
                // the span.
                descriptionLabel.SetValue(global::Avalonia.Controls.Grid.ColumnSpanProperty, 10, global::Avalonia.Data.BindingPriority.Template);
                XamlDynamicSetters.aa(descriptionLabel, global::Avalonia.Data.BindingPriority.Template, new global::Avalonia.Data.TemplateBinding(global::OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Components.Templates.ElementSzablonuBase.OpisProperty).ProvideValue());
                ((ISupportInitialize)descriptionLabel).EndInit();
                ((ISupportInitialize)headerGrid).EndInit();

                // Content
                var mainBorder = new global::Avalonia.Controls.Border();
                ((ISupportInitialize)mainBorder).BeginInit();
                // The border becomes the expander's body. It is pushed on the parent stack because
                // markup extensions resolved beneath it read the current parent from the context.
                expander.Content = mainBorder;
                context.PushParent(mainBorder);
                mainBorder.Classes.Add("Main");

                var contentGrid = new global::Avalonia.Controls.Grid();
                ((ISupportInitialize)contentGrid).BeginInit();
                mainBorder.Child = contentGrid;
                // The rootGrid local is reused here: from now on it refers to the content grid,
                // and the real root stays reachable only through root.
                rootGrid = contentGrid;
                context.PushParent(rootGrid);
                var contentRows = new global::Avalonia.Controls.RowDefinitions();
                // Three equal star rows and two equal star columns split the body evenly. Example:
                // at 300 by 400 px, each row gets 100 px and each column 200 px.
                contentRows.Capacity = 3;
                contentRows.Add(new global::Avalonia.Controls.RowDefinition(new global::Avalonia.Controls.GridLength(1D, global::Avalonia.Controls.GridUnitType.Star)));
                contentRows.Add(new global::Avalonia.Controls.RowDefinition(new global::Avalonia.Controls.GridLength(1D, global::Avalonia.Controls.GridUnitType.Star)));
                contentRows.Add(new global::Avalonia.Controls.RowDefinition(new global::Avalonia.Controls.GridLength(1D, global::Avalonia.Controls.GridUnitType.Star)));
                contentGrid.RowDefinitions = contentRows;
                var contentColumns = new global::Avalonia.Controls.ColumnDefinitions();
                contentColumns.Capacity = 2;
                contentColumns.Add(new global::Avalonia.Controls.ColumnDefinition(new global::Avalonia.Controls.GridLength(1D, global::Avalonia.Controls.GridUnitType.Star)));
                contentColumns.Add(new global::Avalonia.Controls.ColumnDefinition(new global::Avalonia.Controls.GridLength(1D, global::Avalonia.Controls.GridUnitType.Star)));
                contentGrid.ColumnDefinitions = contentColumns;

                var textBorder = new global::Avalonia.Controls.Border();
                ((ISupportInitialize)textBorder).BeginInit();
                // Row 0 spanning both columns places the text editors above the two numeric
                // editors.
                contentGrid.Children.Add(textBorder);
                textBorder.SetValue(global::Avalonia.Controls.Grid.RowProperty, 0, global::Avalonia.Data.BindingPriority.Template);
                textBorder.SetValue(global::Avalonia.Controls.Grid.ColumnProperty, 0, global::Avalonia.Data.BindingPriority.Template);
                textBorder.SetValue(global::Avalonia.Controls.Grid.ColumnSpanProperty, 2, global::Avalonia.Data.BindingPriority.Template);
                // The border is one pixel thick on all four sides around the two text editors.
                textBorder.SetValue(global::Avalonia.Controls.Border.BorderThicknessProperty, new global::Avalonia.Thickness(1D, 1D, 1D, 1D), global::Avalonia.Data.BindingPriority.Template);
                textBorder.SetValue(global::Avalonia.Controls.Border.BorderBrushProperty, (global::Avalonia.Media.IBrush)new global::Avalonia.Media.Immutable.ImmutableSolidColorBrush(4292072403U), global::Avalonia.Data.BindingPriority.Template);
                textBorder.SetValue(global::Avalonia.Layout.Layoutable.HorizontalAlignmentProperty, global::Avalonia.Layout.HorizontalAlignment.Stretch, global::Avalonia.Data.BindingPriority.Template);

                // The inner grid is not pushed on the parent stack because nothing built inside it
                // calls a markup extension.
                var textGrid = new global::Avalonia.Controls.Grid();
                ((ISupportInitialize)textGrid).BeginInit();
                textBorder.Child = textGrid;
                var textRows = new global::Avalonia.Controls.RowDefinitions();
                textRows.Capacity = 2;
                textRows.Add(new global::Avalonia.Controls.RowDefinition(new global::Avalonia.Controls.GridLength(1D, global::Avalonia.Controls.GridUnitType.Star)));
                textRows.Add(new global::Avalonia.Controls.RowDefinition(new global::Avalonia.Controls.GridLength(1D, global::Avalonia.Controls.GridUnitType.Star)));
                textGrid.RowDefinitions = textRows;

                var nameTextBox = new global::OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Components.Templates.EtykietaTextBox();
                ((ISupportInitialize)nameTextBox).BeginInit();
                textGrid.Children.Add(nameTextBox);
                // Both text boxes get SzerokoscEtykietyProperty 65, so their captions take the
                // same width; changing one value alone would make them differ.
                nameTextBox.SetValue(global::OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Components.Templates.EtykietaZKontrolkaZawartosci.SzerokoscEtykietyProperty, 65, global::Avalonia.Data.BindingPriority.Template);
                nameTextBox.SetValue(global::Avalonia.Controls.Grid.RowProperty, 0, global::Avalonia.Data.BindingPriority.Template);
                nameTextBox.SetValue(global::OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Components.Templates.EtykietaZKontrolkaZawartosci.EtykietaProperty, "Nazwa", global::Avalonia.Data.BindingPriority.Template);
                // The value comes from NazwaProperty on the templated parent, the same source as
                // the header's name label.
                XamlDynamicSetters.ab(nameTextBox, global::Avalonia.Data.BindingPriority.Template, new global::Avalonia.Data.TemplateBinding(global::OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Components.Templates.ElementSzablonuBase.NazwaProperty).ProvideValue());
                ((ISupportInitialize)nameTextBox).EndInit();

                var descriptionTextBox = new global::OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Components.Templates.EtykietaTextBox();
                ((ISupportInitialize)descriptionTextBox).BeginInit();
                textGrid.Children.Add(descriptionTextBox);
                descriptionTextBox.SetValue(global::OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Components.Templates.EtykietaZKontrolkaZawartosci.SzerokoscEtykietyProperty, 65, global::Avalonia.Data.BindingPriority.Template);
                descriptionTextBox.SetValue(global::Avalonia.Controls.Grid.RowProperty, 1, global::Avalonia.Data.BindingPriority.Template);
                descriptionTextBox.SetValue(global::OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Components.Templates.EtykietaZKontrolkaZawartosci.EtykietaProperty, "Opis", global::Avalonia.Data.BindingPriority.Template);
                // OpisProperty feeds both this editor and the header description label.
                XamlDynamicSetters.ab(descriptionTextBox, global::Avalonia.Data.BindingPriority.Template, new global::Avalonia.Data.TemplateBinding(global::OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Components.Templates.ElementSzablonuBase.OpisProperty).ProvideValue());
                ((ISupportInitialize)descriptionTextBox).EndInit();
                ((ISupportInitialize)textGrid).EndInit();
                ((ISupportInitialize)textBorder).EndInit();

                // Position X
                var positionXUpDown = new global::OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Components.Templates.EtykietaNumericUpDown();
                ((ISupportInitialize)positionXUpDown).BeginInit();
                contentGrid.Children.Add(positionXUpDown);
                // The numeric editor is pushed because the binding extension below resolves
                // against the current parent on the context; it is popped after the binding is
                // applied.
                context.PushParent(positionXUpDown);
                positionXUpDown.SetValue(global::Avalonia.Controls.Grid.RowProperty, 1, global::Avalonia.Data.BindingPriority.Template);
                positionXUpDown.SetValue(global::Avalonia.Controls.Grid.ColumnProperty, 0, global::Avalonia.Data.BindingPriority.Template);
                positionXUpDown.SetValue(global::OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Components.Templates.EtykietaNumericUpDown.EtykietaProperty, "Pozycja X", global::Avalonia.Data.BindingPriority.Template);
                // The path is a plain string that is looked up by reflection at runtime, so it
                // must match the property name on the templated parent exactly.
                var positionXBindingExtension = new global::Avalonia.Markup.Xaml.MarkupExtensions.ReflectionBindingExtension("PozycjaX");
                // The binding extension is pushed so the RelativeSource extension is provided with
                // it as the parent. It is popped before the binding itself is provided.
                context.PushParent(positionXBindingExtension);
                // TemplatedParent mode points the binding at the control the template is applied
                // to, not at its DataContext.
                var positionXSourceExtension = new global::Avalonia.Markup.Xaml.MarkupExtensions.RelativeSourceExtension(global::Avalonia.Data.RelativeSourceMode.TemplatedParent);
                // The target slot is filled only around the single ProvideValue call and cleared
                // right after, so the next extension never sees a stale target property.
                context.ProvideTargetProperty = XamlIlHelpers.z();
                var positionXSource = positionXSourceExtension.ProvideValue(context);
                context.ProvideTargetProperty = null;
                positionXBindingExtension.RelativeSource = positionXSource;
                // TwoWay writes values entered in the editor back to PozycjaX on the templated
                // parent, so the header's X label follows the edit.
                positionXBindingExtension.Mode = global::Avalonia.Data.BindingMode.TwoWay;
                context.PopParent();
                // The target is WartoscProperty, the same property the binding is attached to by
                // Bind below.
                context.ProvideTargetProperty = global::OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Components.Templates.EtykietaNumericUpDown.WartoscProperty;
                var positionXBinding = positionXBindingExtension.ProvideValue(context);
                context.ProvideTargetProperty = null;
                global::Avalonia.AvaloniaObjectExtensions.Bind(positionXUpDown, global::OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Components.Templates.EtykietaNumericUpDown.WartoscProperty, positionXBinding, null);
                // This pops the numeric editor, which leaves the content grid on top of the parent
                // stack again.
                context.PopParent();
                ((ISupportInitialize)positionXUpDown).EndInit();

                // Position Y
                var positionYUpDown = new global::OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Components.Templates.EtykietaNumericUpDown();
                ((ISupportInitialize)positionYUpDown).BeginInit();
                contentGrid.Children.Add(positionYUpDown);
                context.PushParent(positionYUpDown);
                positionYUpDown.SetValue(global::Avalonia.Controls.Grid.RowProperty, 1, global::Avalonia.Data.BindingPriority.Template);
                positionYUpDown.SetValue(global::Avalonia.Controls.Grid.ColumnProperty, 1, global::Avalonia.Data.BindingPriority.Template);
                positionYUpDown.SetValue(global::OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Components.Templates.EtykietaNumericUpDown.EtykietaProperty, "Pozycja Y", global::Avalonia.Data.BindingPriority.Template);
                // The Y block mirrors the X block, with column 1 and path "PozycjaY"; a change to
                // one block needs repeating in the other to keep them alike.
                var positionYBindingExtension = new global::Avalonia.Markup.Xaml.MarkupExtensions.ReflectionBindingExtension("PozycjaY");
                context.PushParent(positionYBindingExtension);
                var positionYSourceExtension = new global::Avalonia.Markup.Xaml.MarkupExtensions.RelativeSourceExtension(global::Avalonia.Data.RelativeSourceMode.TemplatedParent);
                context.ProvideTargetProperty = XamlIlHelpers.z();
                var positionYSource = positionYSourceExtension.ProvideValue(context);
                context.ProvideTargetProperty = null;
                positionYBindingExtension.RelativeSource = positionYSource;
                // TwoWay again, so edits here reach PozycjaY and the header's Y label.
                positionYBindingExtension.Mode = global::Avalonia.Data.BindingMode.TwoWay;
                context.PopParent();
                context.ProvideTargetProperty = global::OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Components.Templates.EtykietaNumericUpDown.WartoscProperty;
                var positionYBinding = positionYBindingExtension.ProvideValue(context);
                context.ProvideTargetProperty = null;
                global::Avalonia.AvaloniaObjectExtensions.Bind(positionYUpDown, global::OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Components.Templates.EtykietaNumericUpDown.WartoscProperty, positionYBinding, null);
                context.PopParent();
                ((ISupportInitialize)positionYUpDown).EndInit();

                // Custom content
                var contentPresenter = new global::Avalonia.Controls.Presenters.ContentPresenter();
                ((ISupportInitialize)contentPresenter).BeginInit();
                // Row 2 spanning both columns places the templated parent's own content below the
                // fixed fields.
                contentGrid.Children.Add(contentPresenter);
                contentPresenter.SetValue(global::Avalonia.Controls.Grid.RowProperty, 2, global::Avalonia.Data.BindingPriority.Template);
                contentPresenter.SetValue(global::Avalonia.Controls.Grid.ColumnProperty, 0, global::Avalonia.Data.BindingPriority.Template);
                contentPresenter.SetValue(global::Avalonia.Controls.Grid.ColumnSpanProperty, 2, global::Avalonia.Data.BindingPriority.Template);
                contentPresenter.SetValue(global::Avalonia.Controls.Presenters.ContentPresenter.HorizontalContentAlignmentProperty, global::Avalonia.Layout.HorizontalAlignment.Stretch, global::Avalonia.Data.BindingPriority.Template);
                contentPresenter.SetValue(global::Avalonia.Controls.Presenters.ContentPresenter.VerticalContentAlignmentProperty, global::Avalonia.Layout.VerticalAlignment.Stretch, global::Avalonia.Data.BindingPriority.Template);
                // The presenter shows whatever the templated parent holds in ContentProperty, and
                // the stretch settings above make that content fill the cell in both directions.
                XamlDynamicSetters.ac(contentPresenter, global::Avalonia.Data.BindingPriority.Template, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.ContentControl.ContentProperty).ProvideValue());
                ((ISupportInitialize)contentPresenter).EndInit();
                // Pops run in reverse order of the pushes, and each comes before the EndInit of
                // the element it pops: content grid, main border, expander, then root.
                context.PopParent();
                ((ISupportInitialize)contentGrid).EndInit();
                context.PopParent();
                ((ISupportInitialize)mainBorder).EndInit();
                context.PopParent();
                ((ISupportInitialize)expander).EndInit();
                context.PopParent();
                ((ISupportInitialize)root).EndInit();
                // The root Grid is returned as object, so callers cast it to use it as a control.
                return root;
            }
        }
    }
}
