/*
 * Creates a new element of a type the caller chooses and copies the stored element's properties
 * into it, with one overload for each element kind; the interface type of the argument picks the
 * overload. The target type appears only in the return value, so callers must name it, as in
 * Convert<SomeViewModel>(model). Properties that are not listed keep the new object's defaults,
 * and the source is only read.
 */
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.TemplateObjects;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Common.Helpers;

/// <summary>
/// Copies a stored template element (this editor's model, 020) into a new object of the wanted
/// type, e.g. an element view model; as 019's converter does for its own model.
/// </summary>
public static class TemplateObjectConverter
{
    /// <summary>
    /// Copies position, rotation, content and the bar settings; a null model throws as soon as its
    /// first property is read.
    /// </summary>
    public static TBarCodeTemplateObject Convert<TBarCodeTemplateObject>(IBarCodeTemplateObject model)
        where TBarCodeTemplateObject : class, IBarCodeTemplateObject, new() =>
        new TBarCodeTemplateObject
        {
            FragmentName = model.FragmentName,
            Description = model.Description,
            StartPositionX = model.StartPositionX,
            StartPositionY = model.StartPositionY,
            Rotation = model.Rotation,
            Content = model.Content,
            NarrowBarWidth = model.NarrowBarWidth,
            Scale = model.Scale,
            BarHeight = model.BarHeight,
            FragmentType = model.FragmentType
        };

    /// <summary>
    /// Copies the font size and the text styling flags along with position, rotation and content.
    /// </summary>
    public static TTextBoxTemplateObject Convert<TTextBoxTemplateObject>(ITextBoxTemplateObject model)
        where TTextBoxTemplateObject : class, ITextBoxTemplateObject, new() =>
        new TTextBoxTemplateObject
        {
            FragmentName = model.FragmentName,
            Description = model.Description,
            StartPositionX = model.StartPositionX,
            StartPositionY = model.StartPositionY,
            Rotation = model.Rotation,
            FontSize = model.FontSize,
            IsBold = model.IsBold,
            IsReverse = model.IsReverse,
            IsMultiline = model.IsMultiline,
            Content = model.Content,
            FragmentType = model.FragmentType
        };

    /// <summary>
    /// Unlike the bar code and text box overloads, this one reads no Rotation; Model and Scale
    /// carry the QR settings.
    /// </summary>
    public static TQRTemplateObject Convert<TQRTemplateObject>(IQRCodeTemplateObject model)
        where TQRTemplateObject : class, IQRCodeTemplateObject, new() =>
        new TQRTemplateObject
        {
            FragmentName = model.FragmentName,
            Description = model.Description,
            StartPositionX = model.StartPositionX,
            StartPositionY = model.StartPositionY,
            Model = model.Model,
            Scale = model.Scale,
            FragmentType = model.FragmentType,
            Content = model.Content
        };

    /// <summary>
    /// Lines and rectangles copy the same fields: the start and end corners plus the thickness,
    /// with no content or rotation.
    /// </summary>
    public static TLineTemplateObject Convert<TLineTemplateObject>(ILineTemplateObject model)
        where TLineTemplateObject : class, ILineTemplateObject, new() =>
        new TLineTemplateObject
        {
            FragmentName = model.FragmentName,
            Description = model.Description,
            StartPositionX = model.StartPositionX,
            StartPositionY = model.StartPositionY,
            EndingPositionX = model.EndingPositionX,
            EndingPositionY = model.EndingPositionY,
            LineThickness = model.LineThickness,
            FragmentType = model.FragmentType
        };

    public static TRectangleTemplateObject Convert<TRectangleTemplateObject>(IRectangleTemplateObject model)
        where TRectangleTemplateObject : class, IRectangleTemplateObject, new() =>
        new TRectangleTemplateObject
        {
            FragmentName = model.FragmentName,
            Description = model.Description,
            StartPositionX = model.StartPositionX,
            StartPositionY = model.StartPositionY,
            EndingPositionX = model.EndingPositionX,
            EndingPositionY = model.EndingPositionY,
            LineThickness = model.LineThickness,
            FragmentType = model.FragmentType
        };
}
