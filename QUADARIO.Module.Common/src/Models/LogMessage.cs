/*
 * A reactive log entry whose level string drives its display colours. Setting Lvl normalizes the
 * value to trimmed lower case, stores it, and then picks a background and foreground brush pair
 * from a fixed table. All properties raise change notifications through ReactiveUI.
 */
using Avalonia.Media;
using ReactiveUI;
using System;

namespace QUADARIO.Module.Common.Models;

public class LogMessage : ReactiveObject
{
    private string _id = null!;
    public virtual string Id
    {
        get => _id;
        set => this.RaiseAndSetIfChanged(ref _id, value);
    }

    /// <summary>
    /// DateTime.Now, so this defaults to local time at construction rather than UTC.
    /// </summary>
    private DateTime _created = DateTime.Now;
    public virtual DateTime Created
    {
        get => _created;
        set => this.RaiseAndSetIfChanged(ref _created, value);
    }

    private string _name = string.Empty;
    public virtual string Name
    {
        get => _name;
        set => this.RaiseAndSetIfChanged(ref _name, value);
    }

    private string _lvl = string.Empty;
    public virtual string Lvl
    {
        get => _lvl;
        set
        {
            // Example: " Error " becomes "error" and gives white text on red. A null value throws
            // here, because ToLower is called on it.
            var localValue = value.ToLower().Trim();
            this.RaiseAndSetIfChanged(ref _lvl, localValue);
            // The colours are reapplied on every set, even when the level is unchanged, so brushes
            // assigned directly are overwritten by the next Lvl assignment.
            UpdateColorsBasedOnLevel(localValue);
        }
    }

    private string _data = string.Empty;
    public virtual string Data
    {
        get => _data;
        set => this.RaiseAndSetIfChanged(ref _data, value);
    }

    private IBrush _backgroundColor = Brushes.Transparent;
    public virtual IBrush BackgroundColor
    {
        get => _backgroundColor;
        set => this.RaiseAndSetIfChanged(ref _backgroundColor, value);
    }

    private IBrush _foregroundColor = Brushes.Black;
    public virtual IBrush ForegroundColor
    {
        get => _foregroundColor;
        set => this.RaiseAndSetIfChanged(ref _foregroundColor, value);
    }

    private string _tag = string.Empty;
    public string Tag
    {
        get => _tag;
        set => this.RaiseAndSetIfChanged(ref _tag, value);
    }

    private void UpdateColorsBasedOnLevel(string level)
    {
        // Matching is exact against lower-case names, which holds because Lvl lowercases first.
        // Any other level, including an empty one, gets black on transparent, the same as the
        // field defaults.
        switch (level)
        {
            case "debug":
                BackgroundColor = Brushes.LightGray;
                ForegroundColor = Brushes.Black;
                break;
            case "verbose":
                BackgroundColor = Brushes.DarkGray;
                ForegroundColor = Brushes.White;
                break;
            case "error":
                BackgroundColor = Brushes.Red;
                ForegroundColor = Brushes.White;
                break;
            case "warning":
                BackgroundColor = Brushes.Yellow;
                ForegroundColor = Brushes.Black;
                break;
            case "information":
                BackgroundColor = Brushes.LightBlue;
                ForegroundColor = Brushes.Black;
                break;
            case "fatal":
                BackgroundColor = Brushes.DarkRed;
                ForegroundColor = Brushes.White;
                break;
            default:
                BackgroundColor = Brushes.Transparent;
                ForegroundColor = Brushes.Black;
                break;
        }
    }
}
