/*
 * Declares a tag record of four strings and a parser whose ParseCode ignores its input and returns
 * a new, empty dictionary keyed by string.
 */
using System.Collections.Generic;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.Parsers
{
    public class TagObject
    {
        public string Type { get; set; }
        public string Value { get; set; }
        public string Def { get; set; }
        public string Name { get; set; }
    }

    public class StringTagParser
    {
        public Dictionary<string, TagObject> ParseCode(string code)
        {
            return new Dictionary<string, TagObject>();
        }
    }
}
