using System.Reactive;
using ReactiveUI;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.ViewModels.TemplateObjects;

/// <summary>
/// The design tab of the template wizard (written from the members its views and IKreowanieSzablonuViewModel use).
/// </summary>
public interface IProjektowanieSzablonuViewModel
{
    /// <summary>
    /// The template type's display name.
    /// </summary>
    string Typ { get; set; }

    ReactiveCommand<Unit, Unit> Copy_Command { get; }
    ReactiveCommand<Unit, Unit> Remove_Command { get; }
    ReactiveCommand<Unit, Unit> BarCode_AddCommand { get; }
    ReactiveCommand<Unit, Unit> QRCode_AddCommand { get; }
    ReactiveCommand<Unit, Unit> Text_AddCommand { get; }
    ReactiveCommand<Unit, Unit> Rectangle_AddCommand { get; }
    ReactiveCommand<Unit, Unit> Line_AddCommand { get; }
}
