/*
 * Shared contract of template fields: an Id, value, name and description, with change notification
 * and cloning. The JsonDerivedType attributes let System.Text.Json write and read the concrete
 * class through a discriminator holding the class name.
 */
using System;
using System.ComponentModel;
using System.Text.Json.Serialization;
using EdytorSzablonow.ViewModels.Components;

namespace EdytorSzablonow.ViewModels.Interfaces;

[JsonDerivedType(typeof(TextComponentViewModel), typeDiscriminator: nameof(TextComponentViewModel))]
[JsonDerivedType(typeof(ListComponentViewModel), typeDiscriminator: nameof(ListComponentViewModel))]
public interface IComponent : INotifyPropertyChanged,ICloneable
{
    string Id { get; set; }
    string Wartosc { get; set; }
    string Nazwa { get; set; }
    string Opis { get; set; }
}
