/*
 * Adapts a TextMateSharp RegistryOptions to IRegistryOptions by passing each call straight to the
 * wrapped instance. Grammars, injections, themes and language lookups all come from that one
 * object.
 */
using System.Collections.Generic;
using TextMateSharp.Grammars;
using TextMateSharp.Internal.Types;
using TextMateSharp.Registry;
using TextMateSharp.Themes;

namespace QUADARIO.CP.CodeEditor;

public class GramarRegistryProvider : IRegistryOptions
{
    private readonly RegistryOptions _registryOptions;

    /// <summary>
    /// The caller supplies the options, and no default is created. The wrapper keeps no state
    /// besides this reference.
    /// </summary>
    public GramarRegistryProvider(RegistryOptions registryOptions)
    {
        _registryOptions = registryOptions;
    }

    public string GetScopeByLanguageId(string languageId) => _registryOptions.GetScopeByLanguageId(languageId);

    public ICollection<string> GetInjections(string scopeName) => _registryOptions.GetInjections(scopeName);

    public IRawGrammar GetGrammar(string scopeName) => _registryOptions.GetGrammar(scopeName);

    public IRawTheme GetTheme(string scopeName) => _registryOptions.GetTheme(scopeName);

    public IRawTheme GetDefaultTheme() => _registryOptions.GetDefaultTheme();

    public Language GetLanguageByExtension(string extension) => _registryOptions.GetLanguageByExtension(extension);

    public IRawTheme LoadTheme(ThemeName name) => _registryOptions.LoadTheme(name);
}
