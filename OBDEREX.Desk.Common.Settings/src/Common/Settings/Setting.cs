/*
 * Keyed settings that keep a typed value alongside its string form, plus two static holders: a
 * root path, and a headless flag with a message queue. Setting is the untyped JSON shape, and its
 * setter methods refuse every change by returning false. SettingBase<TType> overrides those
 * setters so that every change goes through the Value and DefaultValue property setters, which
 * rewrite the matching string. Each concrete subclass parses with its type's TryParse, checks
 * ValueString with the same parser, and records its runtime type name in Type.
 */
using System;
using System.Collections.Concurrent;
using System.Text.Json.Serialization;

using OBDEREX.Desk.Models.Reactive;

namespace OBDEREX.Desk.Common.Settings
{



    public class GlobalSettings
    {

        public string RootPath { get; set; } = string.Empty;

    }
    public static class HeadlessPlatform
    {
        public static bool IsInHeadlessMode { get; set; } = false;
        /// <summary>
        /// The queue and the flag are static, so they are shared by the whole process.
        /// ConcurrentQueue lets several threads enqueue and dequeue without extra locking.
        /// </summary>
        public static ConcurrentQueue<ClientMessage> Messages { get; set; } = [];
    }
    [Serializable]
    public class Setting
    {

        [JsonPropertyName(name: "Key")]
        public string Key
        {
            get; set;
        } = string.Empty;


        [JsonPropertyName(name: "ValueString")]
        public string ValueString { get; set; } = string.Empty;

        [JsonPropertyName(name: "DefaultValueString")]
        public string DefaultValueString { get; set; } = string.Empty;
        public Setting() { }

        /// <summary>
        /// Stays null on a plain Setting. The SetType overrides in the subclasses fill it during
        /// construction, and only while it is still null.
        /// </summary>
        [JsonPropertyName(name: "Type")]
        public string? Type { get; set; }

        /// <summary>
        /// Excluded from JSON in both directions. None of the setters in this file read it, so a
        /// locked setting can still be changed.
        /// </summary>
        [JsonIgnore]
        public bool Locked { get; set; } = false;
        /// <summary>
        /// Each of these base setters returns false to mean "nothing changed", so a bare Setting
        /// accepts no value through these methods.
        /// </summary>
        public virtual bool SetValue(string value)
        {
            return false;
        }

        public virtual bool SetKey(string key)
        {
            return false;
        }

        public virtual bool SetDefaultValue(string value)
        {
            return false;
        }

    }

    /// <summary>
    /// Keeps the typed values and their strings in step: the Value and DefaultValue setters rewrite
    /// ValueString and DefaultValueString on every assignment.
    /// </summary>
    public abstract class SettingBase<TType> : Setting, ISetting<TType>
    {
        public SettingBase()
        {
            SetType();
        }
        /// <summary>
        /// For value types such as int, Value is never null, so the ?? fallbacks only matter for
        /// reference types. A null setting throws NullReferenceException.
        /// </summary>
        public static implicit operator TType(SettingBase<TType> setting) => setting.Value ?? setting.DefaultValue ?? default!;

        public SettingBase(string key, TType value, TType defaultValue = default!)
        {
            if (string.IsNullOrEmpty(key)) { throw new ArgumentException("Value cannot be null or empty.", nameof(key)); }

            // The key is checked before anything is stored. Because value is typed TType here, the
            // typed SetValue overload is chosen, which runs Valid and can throw.
            SetValue(value);
            SetKey(key);
            SetDefaultValue(defaultValue);
            SetType();
        }
        public SettingBase(string key, TType value)
        {
            if (string.IsNullOrEmpty(key)) { throw new ArgumentException("Value cannot be null or empty.", nameof(key)); }

            SetValue(value);
            SetKey(key);
            SetType();
        }

        public SettingBase(string key, string value)
        {
            if (string.IsNullOrEmpty(key)) { throw new ArgumentException("Value cannot be null or empty.", nameof(key)); }

            // Here value is a string, so the parsing overload is chosen, and it fails silently.
            // For example, IntSetting("k", "abc") leaves Value at 0 and ValueString empty, with no
            // exception.
            SetValue(value);
            SetKey(key);
            SetType();
        }

        public SettingBase(string key, string value, string defaultValue)
        {
            if (string.IsNullOrEmpty(key)) { throw new ArgumentException("Value cannot be null or empty.", nameof(key)); }

            SetValue(value);
            SetKey(key);
            SetDefaultValue(defaultValue);
            SetType();
        }
        /// <summary>
        /// Parses first, then compares, and assigns only on a real change. Example: when
        /// DefaultValue is 5, input "5" returns false and input "x" returns false.
        /// </summary>
        public sealed override bool SetDefaultValue(string value)
        {
            if (!ConvertFromStringToType(value: value, out TType? parsedValue))
            {
                return false;
            }

            // For value types, DefaultValue is never null. On a fresh IntSetting it is already 0,
            // so SetDefaultValue("0") returns false and DefaultValueString stays empty.
            if (DefaultValue != null && DefaultValue.Equals(parsedValue))
            {
                return false;
            }

            DefaultValue = parsedValue!;
            return true;
        }

        public bool SetDefaultValue(TType value)
        {
            if (DefaultValue != null && DefaultValue.Equals(value))
            {
                return false;
            }

            DefaultValue = value;
            return true;
        }

        /// <summary>
        /// Unlike the value setters, an empty key throws instead of returning false. The equality
        /// check is ordinal, so "A" and "a" count as different keys.
        /// </summary>
        public sealed override bool SetKey(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                throw new ArgumentException("Value cannot be null or empty.", nameof(key));
            }

            if (Key.Equals(key))
            {
                return false;
            }

            Key = key;
            return true;
        }

        public bool SetValue(TType value)
        {
            // Returns false when nothing changes and ValueString is already filled, and Valid is
            // skipped in that case. On a new IntSetting, Value is already 0 but ValueString is
            // empty, so SetValue(0) still assigns it.
            if (Value != null && Value.Equals(value) && !string.IsNullOrEmpty(ValueString))
            {
                return false;
            }

            Value = value;
            // Valid runs after the assignment. If it throws, Value and ValueString already hold
            // the new value.
            return Valid() ? true : throw new ArgumentException($"Value is not valid type. {ValueString} is not {typeof(TType)} key {Key}", nameof(value));
        }

        /// <summary>
        /// Unlike the typed overload, this one never calls Valid and ignores whether ValueString is
        /// empty. On a fresh IntSetting, SetValue("0") returns false and leaves ValueString empty.
        /// </summary>
        public sealed override bool SetValue(string value)
        {
            if (!ConvertFromStringToType(value, out TType? parsedValue))
            {
                return false;
            }

            if (Value != null && Value.Equals(parsedValue))
            {
                return false;
            }

            Value = parsedValue!;
            return true;
        }

        public TType GetValue() => Value;
        public string GetKey() => Key;

        /// <summary>
        /// The text is written with ToString, which follows the current culture, as does TryParse
        /// in the subclasses. A null reference value stores a null string despite the non-nullable
        /// type.
        /// </summary>
        [JsonPropertyName(name: "Value")]
        public TType Value
        {
            get => _value; set
            {
                ValueString = value?.ToString()!;
                _value = value!;
            }
        }

        [JsonPropertyName(name: "DefaultValue")]
        public TType DefaultValue
        {
            get => _defaultValue; set
            {
                DefaultValueString = value?.ToString()!;
                _defaultValue = value!;
            }
        }

        private TType _value = default!;
        private TType _defaultValue = default!;

        /// <summary>
        /// Subclasses judge ValueString, which holds the ToString text of Value, not the raw input.
        /// </summary>
        public abstract bool Valid();
        /// <summary>
        /// Called from every base constructor, before the subclass constructor body runs.
        /// </summary>
        protected abstract void SetType();
        public abstract bool ConvertFromStringToType(string value, out TType? convertedValue);

    }

    public class IntSetting : SettingBase<int>
    {
        public IntSetting() { }
        public override bool Valid() => int.TryParse(ValueString, out _);

        /// <summary>
        /// GetType returns the runtime type, so a class derived from IntSetting records its own
        /// name.
        /// </summary>
        protected override void SetType()
        {
            if (Type is null)
            {
                Type = GetType().FullName;
            }
        }

        public override bool ConvertFromStringToType(string value, out int convertedValue)
        {
            return int.TryParse(value, out convertedValue);
        }

        public IntSetting(string key, int value) : base(key, value)
        {
        }

        public IntSetting(string key, string value) : base(key, value)
        {
        }

    }
    /// <summary>
    /// bool.ToString gives "True" or "False", and bool.TryParse accepts these in any letter case,
    /// so Valid holds for every assigned bool.
    /// </summary>
    public class BoolSetting : SettingBase<bool>
    {


        override public bool Valid() => bool.TryParse(ValueString, out _);

        public BoolSetting() { }

        protected override void SetType()
        {
            if (Type is null)
            {
                Type = GetType().FullName;
            }
        }

        public override bool ConvertFromStringToType(string value, out bool convertedValue)
        {
            return bool.TryParse(value, out convertedValue);
        }


        public BoolSetting(string key, bool value) : base(key, value)
        {
        }
        public BoolSetting(string key, string value) : base(key, value)
        {
        }
    }
    /// <summary>
    /// Both the text and the parse follow the current culture, so ValueString written under one
    /// culture may fail to parse under another.
    /// </summary>
    public class DoubleSetting : SettingBase<double>
    {

        public DoubleSetting() { }
        protected override void SetType()
        {
            if (Type is null)
            {
                Type = GetType().FullName;
            }
        }
        public override bool Valid() => double.TryParse(ValueString, out _);
        public override bool ConvertFromStringToType(string value, out double convertedValue)
        {
            return double.TryParse(value, out convertedValue);
        }

        public DoubleSetting(string key, double value) : base(key, value)
        {
        }

        public DoubleSetting(string key, string value) : base(key, value)
        {
        }

    }

    public class LongSetting : SettingBase<long>
    {
        public LongSetting() { }
        public override bool Valid() => long.TryParse(ValueString, out _);

        protected override void SetType()
        {
            if (Type is null)
            {
                Type = GetType().FullName;
            }
        }

        public override bool ConvertFromStringToType(string value, out long convertedValue)
        {
            return long.TryParse(value, out convertedValue);
        }

        public LongSetting(string key, long value) : base(key, value)
        {
        }

        public LongSetting(string key, string value) : base(key, value)
        {
        }

    }

    /// <summary>
    /// The default DateTime.ToString drops fractions of a second, so ValueString holds less
    /// precision than Value.
    /// </summary>
    public class DateTimeSetting : SettingBase<DateTime>
    {

        public DateTimeSetting() { }

        public override bool Valid() => DateTime.TryParse(ValueString, out _);

        protected override void SetType()
        {
            if (Type is null)
            {
                Type = GetType().FullName;
            }
        }

        public override bool ConvertFromStringToType(string value, out DateTime convertedValue)
        {
            return DateTime.TryParse(value, out convertedValue);
        }

        /// <summary>
        /// The typed constructor runs Valid, which reparses the ToString text with
        /// DateTime.TryParse.
        /// </summary>
        public DateTimeSetting(string key, DateTime value) : base(key, value)
        {
        }

        public DateTimeSetting(string key, string value) : base(key, value)
        {
        }


    }
}
