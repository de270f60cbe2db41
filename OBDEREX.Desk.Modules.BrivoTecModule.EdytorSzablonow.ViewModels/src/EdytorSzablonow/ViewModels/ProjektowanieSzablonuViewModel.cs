/*
 * Keeps the template's element list and the selected element, and rebuilds the metatag list
 * whenever Typ changes while the tab is active. The add commands create an element through the
 * helper, append it and select it. Copy and remove act on the selected element and are enabled
 * only while one is selected. The metatag database is taken from the Splat locator on first use.
 */
using System;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using DynamicData.Binding;
using OBDEREX.Desk.Abstraction.Interfaces;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.IO;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.TemplateObjects.Bases;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.ViewModels.TemplateObjects;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.ViewModels.Helpers;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.ViewModels.MetaTags;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.ViewModels.TemplateElements;
using QUADARIO.Module.Common.Base;
using ReactiveUI;
using Splat;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.ViewModels;

/// <summary>
/// The wizard's design tab (written from its callers: 027's ProjektowanieSzablonu view and
/// EdytorSzablonuMainViewModel): the template's elements, the selected one, the metatags of the
/// chosen type and the add / copy / remove commands.
/// </summary>
public class ProjektowanieSzablonuViewModel : ActivatableViewModelBase<ProjektowanieSzablonuViewModel>, IProjektowanieSzablonuViewModel
{
    private ComContainer _com = new();
    private string _typ;
    private IListElement _aktywnyElement;
    private IMetaTagDataBase _database;

    /// <summary>
    /// Looked up once and then kept. If no service is registered the field stays null and the
    /// lookup is tried again on the next use; UstawMetaTagi then leaves MetaTagi empty.
    /// </summary>
    private IMetaTagDataBase Database => _database ??= Locator.Current.GetService<IMetaTagDataBase>();

    public ProjektowanieSzablonuViewModel()
    {
        // The can-execute observable follows AktywnyElement, so clearing the selection disables
        // copy and remove at once.
        Copy_Command = ReactiveCommand.Create(Kopiuj, this.WhenAnyValue(x => x.AktywnyElement).Select(x => x != null));
        Remove_Command = ReactiveCommand.Create(Usun, this.WhenAnyValue(x => x.AktywnyElement).Select(x => x != null));
        BarCode_AddCommand = ReactiveCommand.Create(Dodaj<KodKreskowyElementViewModel>);
        QRCode_AddCommand = ReactiveCommand.Create(Dodaj<KodQrElementViewModel>);
        Text_AddCommand = ReactiveCommand.Create(Dodaj<PoleTekstoweElementViewModel>);
        Rectangle_AddCommand = ReactiveCommand.Create(Dodaj<ProstokatElementViewModel>);
        Line_AddCommand = ReactiveCommand.Create(Dodaj<LiniaElementViewModel>);
    }

    public ComContainer Com
    {
        get => _com;
        set => this.RaiseAndSetIfChanged(ref _com, value);
    }

    /// <summary>
    /// The template type's display name; the metatags follow it.
    /// </summary>
    public string Typ
    {
        get => _typ;
        set => this.RaiseAndSetIfChanged(ref _typ, value);
    }

    public ObservableCollectionExtended<MetaTagViewModel> MetaTagi { get; } = new();

    public ObservableCollectionExtended<IListElement> Elementy { get; } = new();

    public IListElement AktywnyElement
    {
        get => _aktywnyElement;
        set => this.RaiseAndSetIfChanged(ref _aktywnyElement, value);
    }

    public ReactiveCommand<Unit, Unit> Copy_Command { get; }
    public ReactiveCommand<Unit, Unit> Remove_Command { get; }
    public ReactiveCommand<Unit, Unit> BarCode_AddCommand { get; }
    public ReactiveCommand<Unit, Unit> QRCode_AddCommand { get; }
    public ReactiveCommand<Unit, Unit> Text_AddCommand { get; }
    public ReactiveCommand<Unit, Unit> Rectangle_AddCommand { get; }
    public ReactiveCommand<Unit, Unit> Line_AddCommand { get; }

    protected override void HandleActivationCommon(CompositeDisposable disposables)
    {
        base.HandleActivationCommon(disposables);
        // WhenAnyValue emits the current Typ when it subscribes, so each activation refreshes the
        // metatags even if Typ has not changed.
        this.WhenAnyValue(x => x.Typ)
            .Subscribe(UstawMetaTagi)
            .DisposeWith(disposables);
    }

    private void UstawMetaTagi(string typ)
    {
        // Types match by exact, case-sensitive name and the first match wins. The list is cleared
        // before the check, so an unknown type leaves no stale metatags behind.
        var typSzablonu = Database?.TemplateTypes.FirstOrDefault(x => x.Name == typ);
        MetaTagi.Clear();
        if (typSzablonu?.ContentReplacementModels == null)
        {
            return;
        }

        // Each replacement value is wrapped in @ signs for display, so NrZamowienia becomes
        // @NrZamowienia@.
        MetaTagi.AddRange(typSzablonu.ContentReplacementModels.Select(x => new MetaTagViewModel
        {
            ReplacementName = x.ReplacementName,
            ReplacementValue = $"@{x.ReplacementValue}@",
            Required = x.Required
        }));
    }

    private void Dodaj<TElement>() where TElement : class, IListElement, new()
    {
        var element = TemplateElementViewModelHelper.Create<TElement>();
        Elementy.Add(element);
        AktywnyElement = element;
    }

    private void Kopiuj()
    {
        // Nothing happens if the selected element is not an IPrintTemplateObject or the helper
        // returns no copy; otherwise the copy is appended and selected.
        if (AktywnyElement is IPrintTemplateObject element && TemplateElementViewModelHelper.CopyTemplateElement(element) is { } kopia)
        {
            Elementy.Add(kopia);
            AktywnyElement = kopia;
        }
    }

    private void Usun()
    {
        Elementy.Remove(AktywnyElement);
        // Selection moves to the last remaining element, or to null when the list is empty, which
        // disables copy and remove.
        AktywnyElement = Elementy.LastOrDefault();
    }
}
