using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.IO;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.TemplateObjects;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.TemplateObjects.Bases;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.IO.Serializers;
using System;
using System.Collections.Generic;
using System.Linq;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.IO
{
    /// <summary>
    /// Narzędzie zamieniające metatagi w <see cref="IPrintTemplate"/> na treści wskazane w zadanym słowniku
    /// </summary>
    public class TemplateMetaTagReplacementTool : IMetaTagReplacementTool<IPrintTemplate>
    {
        /// <summary>
        /// Baza danych metatagów
        /// </summary>
        IMetaTagDataBase DataBase;

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="database"><inheritdoc cref="DataBase" path="/summary"/></param>
        /// <exception cref="ArgumentNullException"><paramref name="database"/> nie może być null</exception>
        public TemplateMetaTagReplacementTool(IMetaTagDataBase database)
        {
            // The database supplies the tag names each template contains, so it is required before
            // any replacement can run.
            DataBase = database ?? throw new ArgumentNullException(nameof(database));
        }

        /// <summary>
        /// Zamienia zgodnie z przekazanym słownikiem listę szablonów wydruków
        /// </summary>
        /// <param name="replacements">Dane do zamiany</param>
        /// <returns>Zmienione szablony</returns>
        public List<IPrintTemplate> ReplaceMetaTags(List<(IPrintTemplate, Dictionary<string, string>)>? replacements)
        {
            List<IPrintTemplate> ret = new List<IPrintTemplate>();

            // Templates are processed in input order, and each result is the same template
            // instance after its contents are changed in place.
            foreach ((IPrintTemplate template, Dictionary<string, string> data) in replacements)
            {
                ret.Add(ReplaceMetaTags(template, data));
            }

            return ret;
        }

        /// <summary>
        /// Zamienia zgodnie z przekazanymi słownikami szablon wydruku
        /// </summary>
        /// <param name="templateData">Szablon</param>
        /// <param name="replacements">Dane do zamiany</param>
        /// <returns>Zmienione szablony</returns>
        public List<IPrintTemplate> ReplaceMetaTags(IPrintTemplate templateData, List<Dictionary<string, string>> replacements)
        {
            List<IPrintTemplate> ret = new List<IPrintTemplate>();
            XmlPrintTemplateSerializer serializer = new XmlPrintTemplateSerializer();

            foreach (Dictionary<string, string> data in replacements)
            {
                // Every dictionary fills its own copy of the template, made by an XML round trip,
                // so the template keeps its tags for later ones and each list entry is its own
                // object.
                ret.Add(ReplaceMetaTags(serializer.Deserialize(serializer.SerializeToText(templateData)), data));
            }

            return ret;
        }

        /// <summary>
        /// Zamienia zgodnie z przekazanymi słownikami szablon wydruku
        /// </summary>
        /// <param name="template">Szablon</param>
        /// <param name="replacements">Dane do zamiany</param>
        /// <returns>Zmieniony szablon</returns>
        public IPrintTemplate ReplaceMetaTags(IPrintTemplate template, Dictionary<string, string>? replacements)
        {
            List<string> metatagsInTemplate = DataBase.GetMetatagsByTemplate(template);

            // Tags the template contains but the dictionary lacks are added with an empty value,
            // so they are blanked instead of left as "@name@" in the output.
            Dictionary<string, string> metatags = AggregateMetaTags(metatagsInTemplate, replacements);

            foreach (IPrintTemplateObject obj in template.TemplateObjects)
            {
                if (obj is IContentTemplateObject templateObject)
                {
                    ReplaceMetaTags(templateObject, metatags);
                }
            }

            return template;
        }

        private Dictionary<string, string> AggregateMetaTags(List<string> templateKeys, Dictionary<string, string>? replacements)
        {
            Dictionary<string, string> ret = new Dictionary<string, string>();

            // When nothing is missing, the caller's dictionary is returned as is; a null
            // replacements dictionary is passed on as null.
            if (replacements == null || templateKeys == null || templateKeys.All((string t) => replacements.ContainsKey(t)))
            {
                return replacements;
            }

            // Distinct keeps ToDictionary from throwing when the database lists the same tag
            // twice. Supplied keys are excluded here, so adding them below cannot collide.
            ret = templateKeys.Where((string x) => !replacements.Keys.Contains(x)).Distinct().ToDictionary((string x) => x, (string x) => $"{string.Empty}");

            foreach (KeyValuePair<string,string> keyVal in replacements)
            {
                ret.Add(keyVal.Key, keyVal.Value);
            }

            return ret;
        }

        private void ReplaceMetaTags(IContentTemplateObject content, Dictionary<string, string> replacements)
        {
            foreach (KeyValuePair<string, string> replacement in replacements)
            {
                ReplaceMetaTag(content, replacement.Key, replacement.Value);
            }
        }

        private void ReplaceMetaTag(IContentTemplateObject content, string key, string replacementValue)
        {
            // Only the exact form "@key@" is matched, case-sensitively; tags carrying bracketed
            // switches are left untouched by this replacement.
            content.Content = content.Content.Replace($"@{key}@", replacementValue);
        }
    }
}
