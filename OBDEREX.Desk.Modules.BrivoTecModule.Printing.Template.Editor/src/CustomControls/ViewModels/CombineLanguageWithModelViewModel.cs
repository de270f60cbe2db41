/*
 * A view model that pairs a fixed list of field types with the language tabs from a provider and
 * selects a type. Before activation it replaces the collections and the selection with empty ones.
 * On activation it adds three types, appends the provider's tabs and selects the first type.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Disposables;
using DynamicData.Binding;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.Providers;
using QUADARIO.Module.Common.Base;
using ReactiveUI;
using Splat;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.ViewModels;

public class CombineLanguageWithModelViewModel : ActivatableAndRoutableViewModelBase<CombineLanguageWithModelViewModel>
{
    public ObservableCollectionExtended<TypeToBind> Types { get; set; }
    public ObservableCollectionExtended<TabViewModel> LanguagesTab { get; set; }
    private static ILanguagesProvider? _languagesProvider;
    private EditorConfiguration _EditorConfig;
    private TypeToBind _SelectedType;

    public EditorConfiguration EditorConfig
    {
        get => _EditorConfig;
        set => this.RaiseAndSetIfChanged(ref _EditorConfig, value);
    }

    /// <summary>
    /// The provider is resolved lazily and cached in a static field shared by all instances. A null
    /// lookup is not cached, so it is retried on the next access.
    /// </summary>
    private static ILanguagesProvider? LanguagesProvider => _languagesProvider ??= Locator.Current?.GetService<ILanguagesProvider>();

    public TypeToBind SelectedType
    {
        get => _SelectedType;
        set => this.RaiseAndSetIfChanged(ref _SelectedType, value);
    }

    protected override void HandleBeforeActivatedCommon()
    {
        EditorConfig = new EditorConfiguration();
        Types = new ObservableCollectionExtended<TypeToBind>();
        SelectedType = new TypeToBind();
        LanguagesTab = new ObservableCollectionExtended<TabViewModel>();
    }


    protected override void HandleActivationCommon(CompositeDisposable disposables)
    {
        Types.Add(new TypeToBind
        {
            Name = "Kod kreskowy",
            Opis = "Kod kreskowey"
        });
        Types.Add(new TypeToBind
        {
            Name = "Pole Tekstowe",
            Opis = "Pole Tekstowe Imie"
        });
        Types.Add(new TypeToBind
        {
            Name = "Pole Tekstowe",
            Opis = "Pole Tekstowe Nazwisko"
        });
        // A missing provider or a null result adds no tabs.
        foreach (var language in LanguagesProvider?.ReturnLanguages() ?? new List<TabViewModel>())
        {
            LanguagesTab?.Add(language);
        }

        // This watches the Types reference, not its contents, and emits immediately. It therefore
        // selects the "Kod kreskowy" entry, and items added later do not change the selection.
        this.WhenAnyValue(x => x.Types)
            .Subscribe(x =>
            {
                if (x.Count > 0)
                {
                    SelectedType = x[0];
                }
            });
    }
}
