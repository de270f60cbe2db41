/*
 * Distinguishes the global from the local template-builder context.
 */
namespace EdytorSzablonow.ViewModels.Models;

public enum TemplateBuilderContext
{
    Global,
    Local
}
