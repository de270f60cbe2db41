/*
 * Holds a string key and value that raise change notifications. The constructor assigns both
 * through the property setters, so notifications fire during construction, before anyone can have
 * subscribed.
 */
using ReactiveUI;

namespace QUADARIO.CP.PrinterPreview.Models
{
    public class ReactiveKeyValueString : ReactiveUI.ReactiveObject
    {
        private string _key;
        private string _value;

        public ReactiveKeyValueString(string key, string value)
        {
            Key = key;
            Value = value;
        }

        public string Key
        {
            get => _key;
            set => this.RaiseAndSetIfChanged(ref _key, value);
        }

        public string Value
        {
            get => _value;
            set => this.RaiseAndSetIfChanged(ref _value, value); 
        }
    }
}
