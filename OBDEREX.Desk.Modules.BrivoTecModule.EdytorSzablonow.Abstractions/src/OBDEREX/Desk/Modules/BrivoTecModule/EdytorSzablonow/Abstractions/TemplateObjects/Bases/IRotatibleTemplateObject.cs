/*
 * Adds a rotation string. Rotations is built as index times 90, giving "0", "90", "180" and "270",
 * and the protected default is "0".
 */
namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.TemplateObjects.Bases;

public interface IRotatibleTemplateObject : IPrintTemplateObject
{
    static readonly List<string> Rotations = Enumerable.Range(0, 4).Select(i => (i * 90).ToString()).ToList();
    protected static readonly string DefaultRotation = Rotations[0];
    string Rotation { get; set; }
}
