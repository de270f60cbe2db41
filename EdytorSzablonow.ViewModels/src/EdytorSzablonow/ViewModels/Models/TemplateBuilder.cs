/*
 * Defines a builder that produces a list of templates for a chosen context, and a template class.
 * The constructor rejects any context value that is not a defined member of
 * TemplateBuilderContext, such as an arbitrary integer cast to the enum. Build does not read the
 * context.
 */
using System.ComponentModel;

namespace EdytorSzablonow.ViewModels.Models;

/// <summary>
/// Fabryka szablonu.
/// </summary>
public class TemplateBuilder
{
    /// <summary>
    /// Set once in the constructor and already checked against the defined enum members.
    /// </summary>
    private readonly TemplateBuilderContext _context;

    /// <summary>
    /// Tworzy instancje kontekstu budowania szablonu.
    /// </summary>
    /// <param name="context">Szablon budowania</param>
    /// <exception cref="System.ComponentModel.InvalidEnumArgumentException">niewłaściwy parametr</exception>
    public TemplateBuilder(TemplateBuilderContext context = TemplateBuilderContext.Global)
         => _context = !Enum.IsDefined(typeof(TemplateBuilderContext), context)
            ? throw new InvalidEnumArgumentException(nameof(context), (int)context, typeof(TemplateBuilderContext))
            : context;

    /// <summary>
    /// Tworzenie szablonów na podsatawie podanej właściwości w konstruktorze.
    /// </summary>
    /// <returns>kolekcja szablonów</returns>
    public List<Template> Build()
    {
        // A new empty list is returned on every call.
        return new List<Template>();
    }

}

/// <summary>
/// Szablon.
/// </summary>
public class Template
{
    /// <summary>
    /// Szablon.
    /// </summary>
    public Template()
    {
    }


}
