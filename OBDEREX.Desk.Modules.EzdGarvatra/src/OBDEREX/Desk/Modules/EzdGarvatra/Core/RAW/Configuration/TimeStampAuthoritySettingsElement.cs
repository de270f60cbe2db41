/*
 * Maps one keyed entry of a configuration section to time stamp authority settings: a required
 * name, regex pattern, URL and request format, plus an optional policy id. Values live in the base
 * element's property bag, RequestFormat is validated on every read, and Regex is compiled from
 * RegexPattern on first use and then cached.
 */
using System;
using System.Configuration;
using System.Text.RegularExpressions;

namespace OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW.Configuration;

public class TimeStampAuthoritySettingsElement : ConfigurationElement
{
    [ConfigurationProperty("Name", IsKey = true, IsRequired = true)]
    public string Name
    {
        get => (string)this["Name"];
        set => this["Name"] = value;
    }

    [ConfigurationProperty("RegexPattern", IsRequired = true)]
    public string RegexPattern
    {
        get => (string)this["RegexPattern"];
        set => this["RegexPattern"] = value;
    }

    [ConfigurationProperty("Url", IsRequired = true)]
    public string Url
    {
        get => (string)this["Url"];
        set => this["Url"] = value;
    }

    [ConfigurationProperty("RequestFormat", IsRequired = true)]
    public int RequestFormat
    {
        get
        {
            // Only 1 (RFC3161) or 2 (CMS) pass; a stored "3" or "abc" makes the getter throw.
            if (int.TryParse(this["RequestFormat"].ToString(), out var format) && (format == 2 || format == 1))
            {
                return format;
            }
            throw new ArgumentException(
                "Nieprawidłowa wartość RequRequestFormatestFromat. Dozwolone wartości 1 (RFC3161) lub 2 (CMS)");
        }
        set => this["RequestFormat"] = value.ToString();
    }

    private Regex regex;

    public Regex Regex
    {
        get
        {
            // The instance is built once, so later changes to RegexPattern do not reach the cached
            // Regex.
            if (regex == null)
            {
                regex = new Regex(RegexPattern);
            }

            return regex;
        }
    }

    [ConfigurationProperty("ReqPolicyId")]
    public string ReqPolicyId
    {
        get => (string)this["ReqPolicyId"];
        set => this["ReqPolicyId"] = value;
    }
}
