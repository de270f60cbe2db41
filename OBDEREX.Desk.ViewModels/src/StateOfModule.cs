/*
 * Holds a module's name, value and id as properties that raise change notifications when set.
 */
namespace OBDEREX.Desk.ViewModels;

using System.Diagnostics.CodeAnalysis;

/// <summary>
/// Klasa przechowujaca informacje o tym czy modul moze kompilowac na firstplanie dokumenty
/// </summary>
[ExcludeFromCodeCoverage(Justification = "Work in progress, not yet ready for production use.")]
public class StateOfModule : ReactiveObject {
    private string? _name;
    private string? _id;
    private string? _value;

    public string? Id
    {
        get => _id;
        set => this.RaiseAndSetIfChanged(ref _id, value);
    }
    public string? Name {
        get => _name;
        set => this.RaiseAndSetIfChanged(ref _name, value);
    }

    public string? Value {
        get => _value;
        set => this.RaiseAndSetIfChanged(ref _value, value);
    }

    /// <summary>
    /// Values go through the property setters, so each assignment raises a change notification;
    /// only name is a non-nullable parameter, while value and id may be null.
    /// </summary>
    public StateOfModule(string name, string? value, string? id) {
        Name = name;
        Value = value;
        Id = id;
    }
}
