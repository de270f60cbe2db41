/*
 * Bar code element combining content, rotation and scale, plus a narrow bar width and a bar height
 * as doubles.
 */
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.TemplateObjects.Bases;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.TemplateObjects;

public interface IBarCodeTemplateObject : IContentTemplateObject, IRotatibleTemplateObject, IScalableTemplateObject
{
    double NarrowBarWidth { get; set; }
    double BarHeight { get; set; }
}
