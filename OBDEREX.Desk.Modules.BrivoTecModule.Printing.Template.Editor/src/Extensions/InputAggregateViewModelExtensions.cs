/*
 * Extension methods that fill an InputAggregateViewModel's SourceOfTypes with property view models
 * through chained calls. Each method appends entries and returns the same aggregate, so the order
 * of calls is the order of the entries. Add_FD_FS, Wspolrzedne and AddFromMetatagDatabase are
 * fixed sequences built from AddText, AddRange, AddSelect and AddSeparator.
 */
using DynamicData.Binding;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.ViewModels.Properties;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.Interfaces;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Common.Models;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.Extensions;

public static class InputAggregateViewModelExtensions
{
    public static InputAggregateViewModel AddSeparator(this InputAggregateViewModel inputAggregateViewModel, bool isnNewLine = false)
    {
        inputAggregateViewModel.SourceOfTypes.Add(new InputSeparatorPropertyViewModel() { IsnNewLine = isnNewLine });
        return inputAggregateViewModel;
    }
    public static InputAggregateViewModel Add_FD_FS(this InputAggregateViewModel inputAggregateViewModel, string wartosc = "@KodKreskowy@", string name = "Wartość", string description = "Wartość kodu kreskowego domyślnie metatag") =>
        inputAggregateViewModel
        .AddSeparator(true)
        .AddText("^FD", "", "")
        .AddText(wartosc, name + ", '" + wartosc + "'.", description)
        .AddText("^FS", "", "")
        .AddSeparator(true);

    /// <summary>
    /// Adds "^FO" followed by X and Y ranges, each defaulting to 100 within 0 to 32000. A plain
    /// separator sits between the two ranges, and new-line separators surround the group.
    /// </summary>
    public static InputAggregateViewModel Wspolrzedne(this InputAggregateViewModel inputAggregateViewModel, bool barcode = false) =>
        inputAggregateViewModel
            .AddSeparator(true)
            .AddText("^FO")
            .AddRange(100, 0, 32000, "Współrzędna X", "Odległość od lewej krawędzi")
            .AddSeparator()
            .AddRange(100, 0, 32000, "Współrzędna Y", "Odległość od górnej krawędzi")
            .AddSeparator(true)
        ;
    public static InputAggregateViewModel AddText(this InputAggregateViewModel inputAggregateViewModel, string value, string name = "", string description = "")
    {
        // With SeparatorTag ";", the value "a;b|split|c" yields three entries: a, b and c, all
        // sharing the same name and description.
        string[] split = value.Split([inputAggregateViewModel.SeparatorTag, "|split|"], StringSplitOptions.RemoveEmptyEntries);
        // An empty SeparatorTag keeps the whole value as one entry, even if it contains "|split|".
        // An empty value also gives one entry, holding the empty string.
        if (split.Any() && !string.IsNullOrEmpty(inputAggregateViewModel.SeparatorTag))
        {
            foreach (string v in split)
            {
                inputAggregateViewModel.SourceOfTypes.Add(new InputTextPropertyViewModel() { Value = v, Name = name, Description = description });
            }
        }
        else
        {
            inputAggregateViewModel.SourceOfTypes.Add(new InputTextPropertyViewModel() { Value = value, Name = name, Description = description });
        }
        return inputAggregateViewModel;
    }
    public static InputAggregateViewModel AddRange(this InputAggregateViewModel inputAggregateViewModel, int value = 0, int start = 0, int end = 1000, string name = "", string description = "")
    {
        inputAggregateViewModel.SourceOfTypes.Add(new InputRangePropertyViewModel() { Value = value, Start = start, End = end, Name = name, Description = description });
        return inputAggregateViewModel;
    }
    public static InputAggregateViewModel AddSelect(this InputAggregateViewModel inputAggregateViewModel, string value, string[] options, string name = "", string description = "")
    {
        inputAggregateViewModel.SourceOfTypes.Add(new InputSelectPropertyViewModel() { SourceOfValues = new ObservableCollectionExtended<string>(options), Value = value, Name = name, Description = description });
        return inputAggregateViewModel;
    }
    public static InputAggregateViewModel AddFromMetatagDatabase(this InputAggregateViewModel inputAggregateViewModel, TemplateTypeModel templateModel)
    {
        // With no replacement models, options is empty and the selected value is null.
        string[] options = templateModel.ContentReplacementModels.Select(x => x.ReplacementValue).ToArray();
        // The select sits between two "@" text entries, so the chosen metatag ends up wrapped in
        // "@" characters.
        return inputAggregateViewModel
            .AddText("@", "", "")
            .AddSelect(options.FirstOrDefault(), options, "Metatag", "")
            .AddText("@", "Przełączniki", "");
    }

}
