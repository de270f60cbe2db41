/*
 * Holds one editable setting for binding in a view: key, value, type, group, description, lock
 * flag and optional multiselect choices, with change notification on most properties. The
 * parameterized constructor validates its input, stores the initial value as both current and old
 * value, and subscribes to value changes. After 400 ms without further edits, a non-empty value is
 * written to the matching entry in SettingsContainer and recorded as the old value.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using DynamicData.Binding;
using OBDEREX.Desk.Common.Settings;
using ReactiveUI;

namespace QUADARIO.Module.Common.Models
{
    public class SettingViewModel : ReactiveObject
    {
        /// <summary>
        /// Starts as an empty list and is replaced only when multiselect is on and a non-empty list
        /// is passed.
        /// </summary>
        public List<string> MultiselectValues { get; set; } = new();

        private string _klucz = null!;
        private object _wartosc = null!;
        private object _wartoscOld= null!;
        private string _typ = null!;
        private string _grupa = null!;
        private bool _locked;
        private string _opis = null!;
        private Setting _settingObject;

        public SettingViewModel()
        {

        }

        public string Klucz
        {
            get => _klucz;
            set => this.RaiseAndSetIfChanged(ref _klucz, value);
        }

        public object Wartosc
        {
            get => _wartosc;
            set => this.RaiseAndSetIfChanged(ref _wartosc, value);
        }

        public object WartoscOld
        {
            get => _wartoscOld;
            set => this.RaiseAndSetIfChanged(ref _wartoscOld, value);
        }
        public string Typ
        {
            get => _typ;
            set => this.RaiseAndSetIfChanged(ref _typ, value);
        }
        public string Grupa
        {
            get => _grupa;
            set => this.RaiseAndSetIfChanged(ref _grupa, value);
        }

        public bool Locked
        {
            get => _locked;
            set => this.RaiseAndSetIfChanged(ref _locked, value);
        }

        public string Opis
        {
            get => _opis;
            set => this.RaiseAndSetIfChanged(ref _opis, value);
        }
        public Setting SettingObject
        {
            get => _settingObject;
            set => this.RaiseAndSetIfChanged(ref _settingObject, value);
        }

        /// <summary>
        /// Unlike the other properties, this one raises no change notification.
        /// </summary>
        public bool IsMultiselect { get; set; }

        /// <param name="isMultiselect">czy pole ma byc multiselect</param>
        /// <param name="multiselectValues">możliwe wartości do wyboru prz multiselect</param>
        /// <exception cref="ArgumentException"></exception>
        public SettingViewModel(string klucz, string wartosc, string typ, string grupa, string opis, bool isLocked, bool isMultiselect = false, List<string> multiselectValues = null)
        {
            if (string.IsNullOrEmpty(klucz))
            {
                throw new ArgumentException("Value cannot be null or empty.", nameof(klucz));
            }
            // A null or empty value becomes the empty string, while key, type, group and
            // description must be non-empty or ArgumentException is thrown.
            if(string.IsNullOrEmpty(wartosc)) wartosc = string.Empty;
            if (string.IsNullOrEmpty(typ))
            {
                throw new ArgumentException("Value cannot be null or empty.", nameof(typ));
            }
            if (string.IsNullOrEmpty(grupa))
            {
                throw new ArgumentException("Value cannot be null or empty.", nameof(grupa));
            }
            if (string.IsNullOrEmpty(opis))
            {
                throw new ArgumentException("Value cannot be null or empty.", nameof(opis));
            }

            Wartosc = wartosc;
            WartoscOld = wartosc;
            Klucz = klucz;
            Typ = typ;
            Grupa = grupa;
            Opis = opis;
            WartoscOld = wartosc;
            IsMultiselect = isMultiselect;
            Locked = isLocked;
            if (isMultiselect)
            {
                if (multiselectValues != null && multiselectValues.Count > 0)
                {
                    MultiselectValues = multiselectValues;
                }
            }

            // Throttle passes on only the last value after 400 ms without changes, so typing "abc"
            // quickly leads to a single write of "abc".
            this.WhenValueChanged(x => x.Wartosc).Throttle(TimeSpan.FromMilliseconds(400)).Subscribe(x => {
                // The lookup uses the klucz constructor argument captured here, not the Klucz
                // property, so a later change to Klucz does not redirect the write. If the
                // container has no such key, nothing is written.
                if (SettingsContainer.Instance.GetSetting(klucz, out Setting setting))
                {
                    var valueText = x?.ToString() ?? string.Empty;
                    if (valueText == null) valueText = string.Empty;
                    // An empty value is never written back and leaves WartoscOld unchanged, so
                    // clearing the field keeps the last non-empty value in the stored setting.
                    if (!string.IsNullOrEmpty(valueText))
                    {
                        WartoscOld = x;
                        setting.SetValue(x.ToString());
                    }
                }
            });

        }
    }
}
