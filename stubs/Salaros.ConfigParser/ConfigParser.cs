// Stand-in for Salaros.ConfigParser (not served by the registry): reads INI text into sections of
// key/value pairs; only the members the program calls.
using System.Globalization;

namespace Salaros.Configuration;

[Flags]
public enum MultiLineValues
{
    NotAllowed = 0,
    Simple = 1,
    QuoteDelimitedValues = 2,
    AllowValuelessKeys = 4,
    AllowEmptyTopSection = 8,
}

public class ConfigParserSettings
{
    public CultureInfo Culture { get; set; } = CultureInfo.InvariantCulture;

    public MultiLineValues MultiLineValues { get; set; }
}

public class ConfigParser
{
    private readonly Dictionary<string, Dictionary<string, string>> _sections = new(StringComparer.OrdinalIgnoreCase);

    public ConfigParser(string content, ConfigParserSettings settings = null)
    {
        Settings = settings ?? new ConfigParserSettings();
        var section = _sections[string.Empty] = new(StringComparer.OrdinalIgnoreCase);
        foreach (var raw in (content ?? string.Empty).Split('\n'))
        {
            var line = raw.Trim();
            if (line.Length == 0 || line[0] == ';' || line[0] == '#') continue;
            if (line[0] == '[' && line.EndsWith(']'))
            {
                var name = line[1..^1].Trim();
                if (!_sections.TryGetValue(name, out section)) section = _sections[name] = new(StringComparer.OrdinalIgnoreCase);
                continue;
            }
            var eq = line.IndexOf('=');
            if (eq < 0)
            {
                if (Settings.MultiLineValues.HasFlag(MultiLineValues.AllowValuelessKeys)) section[line] = string.Empty;
                continue;
            }
            var value = line[(eq + 1)..].Trim();
            if (Settings.MultiLineValues.HasFlag(MultiLineValues.QuoteDelimitedValues) && value.Length > 1 && value[0] == '"' && value[^1] == '"')
                value = value[1..^1];
            section[line[..eq].Trim()] = value;
        }
    }

    public ConfigParserSettings Settings { get; }

    public string GetValue(string sectionName, string keyName, string defaultValue = null)
        => _sections.TryGetValue(sectionName, out var section) && section.TryGetValue(keyName, out var value) ? value : defaultValue;

    public bool SetValue(string sectionName, string keyName, string value)
    {
        if (!_sections.TryGetValue(sectionName, out var section)) section = _sections[sectionName] = new(StringComparer.OrdinalIgnoreCase);
        section[keyName] = value;
        return true;
    }

    public override string ToString() => string.Join(Environment.NewLine, _sections.SelectMany(s =>
        (s.Key.Length == 0 ? [] : new[] { $"[{s.Key}]" }).Concat(s.Value.Select(x => $"{x.Key}={x.Value}"))));
}
