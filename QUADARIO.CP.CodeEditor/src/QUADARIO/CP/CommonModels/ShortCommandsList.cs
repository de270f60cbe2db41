// Written from its callers (037 ZplEplParser, 036 CodeEditorViewModel): the command lists read from
// Data/ZplShort.json, EplShort.json and Common.json.
using System.Collections.Generic;

namespace QUADARIO.CP.CommonModels.LanguageModels
{
    public class ShortCommandsList
    {
        public List<ShortCommand> commands { get; set; } = new List<ShortCommand>();
    }

    public class ShortCommand
    {
        public string command { get; set; }

        public string polish_description { get; set; }

        public string english_description { get; set; }
    }
}
