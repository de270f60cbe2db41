/*
 * Exercises ProjektowanieSzablonuViewModel with no view. The static constructor puts a
 * MetaTagDataBase into the locator, and the test activates the view model by hand so its
 * activation-time work runs. Setting Typ fills MetaTagi, each add command appends one element
 * kind, and copy and remove act on AktywnyElement.
 */
using System.Reactive;
using System.Reactive.Linq;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.IO;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.IO;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.ViewModels;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.ViewModels.TemplateElements;
using Splat;
using Xunit;

namespace TemplateDesigner.Tests;

/// <summary>
/// The Kreator's tabs through their view models, with 024's MetaTagDataBase in the locator as the
/// 027 module registers it.
/// </summary>
public class KreatorViewModelTests
{
    /// <summary>
    /// Runs once, before the class is first used, so the metatag store is registered before any
    /// view model asks for it.
    /// </summary>
    static KreatorViewModelTests()
    {
        Locator.CurrentMutable.RegisterConstant<IMetaTagDataBase>(new MetaTagDataBase());
    }

    [Fact]
    public void Projektowanie_BindsTheTypesMetatags_AndAddsCopiesRemovesElements()
    {
        var vm = new ProjektowanieSzablonuViewModel();
        // Disposing the activation at the end of the test deactivates the view model.
        using var _ = vm.Activator.Activate();

        vm.Typ = "Etykieta RPW";
        Assert.Equal(6, vm.MetaTagi.Count);
        Assert.Contains(vm.MetaTagi, x => x.ReplacementValue == "@NumerRPW@" && x.Required);
        Assert.Contains(vm.MetaTagi, x => x.ReplacementValue == "@NazwaNadawcy@" && !x.Required);

        vm.BarCode_AddCommand.Execute().Subscribe();
        vm.QRCode_AddCommand.Execute().Subscribe();
        vm.Text_AddCommand.Execute().Subscribe();
        vm.Line_AddCommand.Execute().Subscribe();
        vm.Rectangle_AddCommand.Execute().Subscribe();
        Assert.Equal(new[] { typeof(KodKreskowyElementViewModel), typeof(KodQrElementViewModel), typeof(PoleTekstoweElementViewModel), typeof(LiniaElementViewModel), typeof(ProstokatElementViewModel) },
            vm.Elementy.Select(x => x.GetType()));

        // The last added element, the rectangle, is the active one.
        var prostokat = (ProstokatElementViewModel)vm.AktywnyElement;
        prostokat.EndingPositionX = 120;
        vm.Copy_Command.Execute().Subscribe();
        Assert.Equal(6, vm.Elementy.Count);
        // The count grows from 5 to 6, and the new active element keeps EndingPositionX 120.
        Assert.Equal(120, ((ProstokatElementViewModel)vm.AktywnyElement).EndingPositionX);

        vm.Remove_Command.Execute().Subscribe();
        Assert.Equal(5, vm.Elementy.Count);
    }
}
