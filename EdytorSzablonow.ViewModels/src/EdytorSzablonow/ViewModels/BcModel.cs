/*
 * Snapshot of a barcode view model for serialization: the constructor reads the values out of a
 * BarCodeViewModel, and ToBarCodeViewModel writes them back into a given or new one. Observable
 * collections are captured as arrays and lists, then wrapped in new ObservableCollectionExtended
 * instances on the way back. Prefix, Postfix and Separator hold the view model's PrefixStart,
 * PrefixStop and SeparatorTag, so the two sides use different names for the same values.
 */
using EdytorSzablonow.ViewModels.Components;
using EdytorSzablonow.ViewModels.Interfaces;
using EdytorSzablonow.ViewModels.PrintComponents;
using OBDEREX.Desk.Models.Proste.WiazaniaJezykowe;
using System.Collections.Generic;
using System.Linq;

namespace EdytorSzablonow.ViewModels
{
    [System.Runtime.Serialization.DataContract]
    public class BcModel
    {
        [System.Runtime.Serialization.DataMember]
        public string NameOfOption
        {
            get;

            set;
        }

        [System.Runtime.Serialization.DataMember]
        public string Nazwa
        {
            get;

            set;
        }

        [System.Runtime.Serialization.DataMember]
        public string Opis
        {
            get;

            set;
        }

        [System.Runtime.Serialization.DataMember]
        public string Code
        {
            get;

            set;
        }


        [System.Runtime.Serialization.DataMember]
        public string Prefix
        {
            get;

            set;
        }


        [System.Runtime.Serialization.DataMember]
        public string Postfix
        {
            get;

            set;
        }


        [System.Runtime.Serialization.DataMember]
        public string Separator
        {
            get;

            set;
        }

        [System.Runtime.Serialization.DataMember]
        public IComponent[] Types
        {
            get;

            set;
        }

        [System.Runtime.Serialization.DataMember]
        public IComponent[] SourceOfTypes
        {
            get;

            set;
        }

        public BcModel()
        {
        }

        /// <summary>
        /// Takes new arrays of Types and SourceOfTypes, so later adds or removes on the view
        /// model's collections do not change this snapshot, though the element objects themselves
        /// are shared.
        /// </summary>
        public BcModel(BarCodeViewModel model)
        {
            this.NameOfOption = model.NameOfOption;
            this.Nazwa = model.Nazwa;
            this.Opis = model.Opis;
            this.Types = model.Types.ToArray();
            this.SourceOfTypes = model.SourceOfTypes.ToArray();
            this.Code = model.Code;
            // PrefixStart and PrefixStop go into Prefix and Postfix; ToBarCodeViewModel reverses
            // exactly this mapping.
            this.Prefix = model.PrefixStart;
            this.Postfix = model.PrefixStop;
            this.Separator = model.SeparatorTag;
            // A null language collection is stored as an empty list, so Languages is non-null
            // right after this constructor.
            this.Languages = model.Languages?.ToList() ?? new List<GrupaJezykowa>();
            // Agregaty keeps the same list reference, not a copy.
            this.Agregaty = model.Agregaty;
        }

        // ToJson is System.Text.Json, which does not read DataMember, so the view models are
        // left out explicitly.
        [System.Text.Json.Serialization.JsonIgnore]
        public List<OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.ViewModels.Properties.InputAggregateViewModel>? Agregaty { get; set; }
        /// <summary>
        /// Has no DataMember, so after deserialization it can be null and the language copy-back
        /// then uses an empty list.
        /// </summary>
        public List<GrupaJezykowa> Languages { get; set; }

        /// <summary>
        /// Fills the passed view model in place and returns that same instance; with no argument a
        /// new BarCodeViewModel is created. Every mapped property is overwritten, including with
        /// nulls from the snapshot.
        /// </summary>
        public BarCodeViewModel ToBarCodeViewModel(BarCodeViewModel? barCodeViewModel = null)
        {
            if (barCodeViewModel == null)
                barCodeViewModel = new BarCodeViewModel();

            barCodeViewModel.NameOfOption = this.NameOfOption;
            barCodeViewModel.Nazwa = this.Nazwa;
            barCodeViewModel.Opis = this.Opis;
            // Each collection is rebuilt as a new observable collection from the snapshot's items
            // rather than assigned directly.
            barCodeViewModel.Types = new DynamicData.Binding.ObservableCollectionExtended<IComponent>(this.Types);
            barCodeViewModel.SourceOfTypes = new DynamicData.Binding.ObservableCollectionExtended<IComponent>(this.SourceOfTypes);
            barCodeViewModel.Code = this.Code;
            barCodeViewModel.PrefixStart = this.Prefix;
            barCodeViewModel.PrefixStop = this.Postfix;
            barCodeViewModel.SeparatorTag = this.Separator;
            barCodeViewModel.Languages = new DynamicData.Binding.ObservableCollectionExtended<GrupaJezykowa>(this.Languages ?? new List<GrupaJezykowa>());
            barCodeViewModel.Agregaty = this.Agregaty;

            return barCodeViewModel;
        }
    }
}
