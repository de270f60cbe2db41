/*
 * Holds the icon and display text of a field type that can be selected in the editor; both values
 * are serializable and notify on change.
 */
using ReactiveUI;
using System;
using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using Material.Icons;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.ViewModels.Properties
{
    [DataContract]
    public class SelectedFieldType : ReactiveObject, ICloneable
    {
        [DataMember]
        public MaterialIconKind Icon
        {
            get => _icon;
            set => this.RaiseAndSetIfChanged(ref _icon, value);
        }

        [DataMember]
        public string Nazwa
        {
            get => _nazwa;
            set => this.RaiseAndSetIfChanged(ref _nazwa, value);
        }

        /// <summary>
        /// Defaults to the ApplicationBraces icon and an empty name until set.
        /// </summary>
        private MaterialIconKind _icon = MaterialIconKind.ApplicationBraces;
        private string _nazwa = "";


        public object Clone()
        {
            // The only fields are an enum and a string, so the shallow copy can be changed without
            // affecting the original.
            return this.MemberwiseClone();
        }
    }
}
