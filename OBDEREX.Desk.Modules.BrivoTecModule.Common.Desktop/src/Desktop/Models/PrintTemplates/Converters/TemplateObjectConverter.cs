/*
 * Each method creates a new instance of a type the caller chooses, which implements the same
 * template-object interface as the source, and copies the listed properties into it one by one.
 * The overload is chosen at compile time from the argument's declared interface. The target type
 * must be named explicitly because it appears only as the return type. The copies are shallow, so
 * strings and other reference values are shared with the source. Any property not set in the
 * initializer keeps the target type's own default.
 */
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.TemplateObjects.XML;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Abstractions.TemplateObjects;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Converters
{
    public static class TemplateObjectConverter
    {
        /// <summary>
        /// Konwertuje model obiektu kodu kreskowego do obiektu wskazanego typu
        /// </summary>
        /// <typeparam name="TBarCodeTemplateObject"><see cref="IBarCodeTemplateObject"/></typeparam>
        /// <param name="model">Model źródłowy</param>
        public static TBarCodeTemplateObject Convert<TBarCodeTemplateObject>(
            IBarCodeTemplateObject model
        )
            where TBarCodeTemplateObject
                : class, IBarCodeTemplateObject, new() =>
            new TBarCodeTemplateObject
            {
                // Bar codes carry rotation, narrow bar width, scale and height on top of the
                // common position, name, type, description and content fields.
                FragmentName = model.FragmentName,
                Description = model.Description,
                StartPositionX = model.StartPositionX,
                StartPositionY = model.StartPositionY,
                Rotation = model.Rotation,
                Content = model.Content,
                NarrowBarWidth = model.NarrowBarWidth,
                Scale = model.Scale,
                Height = model.Height,
                FragmentType = model.FragmentType
            };

        /// <summary>
        /// Text boxes copy rotation and the font size, bold, reverse and multiline flags along with
        /// the common fields.
        /// </summary>
        public static TTextBoxTemplateObject Convert<TTextBoxTemplateObject>(
            ITextBoxTemplateObject model
        )
            where TTextBoxTemplateObject
                : class, ITextBoxTemplateObject, new() =>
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
        /// QR codes copy their model and scale along with content; no rotation is copied for them.
        /// </summary>
        public static TQRTemplateObject Convert<TQRTemplateObject>(
            IQRCodeTemplateObject model
        )
            where TQRTemplateObject
                : class, IQRCodeTemplateObject, new() =>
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
        /// Lines copy their start and end points and their thickness; no content is copied.
        /// </summary>
        public static TLineTemplateObject Convert<TLineTemplateObject>(
            ILineTemplateObject model
        )
            where TLineTemplateObject
                : class, ILineTemplateObject, new() =>
            new TLineTemplateObject
            {
                // The initializer order here differs from the other methods but has no effect,
                // since each assignment only reads from the source model.
                Description = model.Description,
                LineThickness = model.LineThickness,
                StartPositionY = model.StartPositionY,
                StartPositionX = model.StartPositionX,
                EndingPositionX = model.EndingPositionX,
                EndingPositionY = model.EndingPositionY,
                FragmentName = model.FragmentName,
                FragmentType = model.FragmentType
            };

        /// <summary>
        /// Rectangles take the same set of fields as lines, so these two methods differ only in the
        /// interfaces they accept and produce.
        /// </summary>
        public static TRectangleTemplateObject Convert<TRectangleTemplateObject>(
            IRectangleTemplateObject model
        )
            where TRectangleTemplateObject
                : class, IRectangleTemplateObject, new() =>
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
}
