/*
 * A string-valued setting: conversion from text passes the input through unchanged and always
 * succeeds, and Valid always returns true.
 */
namespace OBDEREX.Desk.Common.Settings;

public class StringSetting : SettingBase<string>
{
    public StringSetting()
    {
    }

    protected override void SetType()
    {
        // Sets Type to the runtime class's full name only when none is set yet, so a value already
        // present is kept.
        if (Type == null)
            Type = GetType().FullName;
    }

    public override bool Valid()
    {
        return true;
    }

    public override bool ConvertFromStringToType(string value, out string convertedValue)
    {
        convertedValue = value;
        return true;
    }

    public StringSetting(string key, string value) : base(key, value)
    {
    }
}
