// Written from its caller (036 CodeEditorViewModel): one completion entry of the code editor, a
// printer-language command and its description.
using System;
using Avalonia.Media;
using AvaloniaEdit.CodeCompletion;
using AvaloniaEdit.Document;
using AvaloniaEdit.Editing;

namespace QUADARIO.CP.CommonModels
{
    public class LanguageCompletionData : ICompletionData
    {
        public LanguageCompletionData(string text, string description)
        {
            Text = text;
            Description = description;
        }

        public IImage Image => null;

        public string Text { get; }

        public object Content => Text;

        public object Description { get; }

        public double Priority => 0;

        public void Complete(TextArea textArea, ISegment completionSegment, EventArgs insertionRequestEventArgs)
        {
            // The window opens after the command's first character was typed, so that character
            // is replaced together with the segment.
            var offset = completionSegment.Offset;
            if (offset > 0 && textArea.Document.GetCharAt(offset - 1) == Text[0])
                offset--;
            textArea.Document.Replace(offset, completionSegment.EndOffset - offset, Text);
        }
    }
}
