/*
 * Keeps an editable list of IListElement items with a selected element, plus commands to copy or
 * remove that selection and a menu of add commands. The collections and the copy and remove
 * commands are created in HandleBeforeActivatedCommon. HandleActivationCommon starts a reactive
 * pipeline that watches both replacement of AddElementCommands and changes to its contents, and
 * rebuilds the items of one shared MenuFlyout each time. Adding, copying and removing each run
 * through TaskExecutionHelper.ExecuteWithMessage with MessageClient, which receives a success text
 * and a failure text.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Avalonia.Controls;
using DynamicData.Binding;
using OBDEREX.Desk.Abstraction.Interfaces;
using QUADARIO.Module.Common.Base;
using QUADARIO.Module.Common.Helpers;
using ReactiveUI;

namespace OBDEREX.Desk.ViewModels.Controls;

public class ListaElementowViewModel : ActivatableViewModelBase<ListaElementowViewModel>
{
    private IListElement aktywnyElement;
    private int iloscElementow;
    private bool isElementSelected;
    public ObservableCollectionExtended<IListElement> Elementy { get; set; }

    public IListElement AktywnyElement
    {
        get => aktywnyElement;
        set => this.RaiseAndSetIfChanged(ref aktywnyElement, value);
    }

    public int IloscElementow
    {
        get => iloscElementow;
        set => this.RaiseAndSetIfChanged(ref iloscElementow, value);
    }

    public bool IsElementSelected
    {
        get => isElementSelected;
        set => this.RaiseAndSetIfChanged(ref isElementSelected, value);
    }

    /// <summary>
    /// Each tuple pairs a menu label with its command; the activation pipeline turns every tuple
    /// into one MenuItem on AddCommandsFlyout.
    /// </summary>
    public ObservableCollectionExtended<(string elementName, ReactiveCommand<Unit, Unit> command)>
        AddElementCommands { get; set; }

    public ReactiveCommand<Unit, Unit> KopiujElementCommand { get; set; }
    public ReactiveCommand<Unit, Unit> UsunElementCommand { get; set; }
    public bool AddVisible { get; set; }
    /// <summary>
    /// One flyout instance is kept for the view-model's lifetime, and only its ItemsSource is
    /// swapped, so a view holding this reference keeps working.
    /// </summary>
    public MenuFlyout AddCommandsFlyout { get; private set; } = new MenuFlyout();

    protected override void HandleBeforeActivatedCommon()
    {
        Elementy = new ObservableCollectionExtended<IListElement>();
        AddElementCommands = new ObservableCollectionExtended<(string elementName, ReactiveCommand<Unit, Unit> command)>();

        KopiujElementCommand = ReactiveCommand.CreateFromTask(KopiujElement);
        UsunElementCommand = ReactiveCommand.CreateFromTask(UsunElement);
    }

    protected override void HandleActivationCommon(System.Reactive.Disposables.CompositeDisposable disposables)
    {
        // StartWith emits the current collection at once, each CollectionChanged re-emits it, and
        // Switch drops the old collection's event subscription when the property is replaced; a
        // null collection yields a single null, which leaves the flyout empty.
        this.WhenAnyValue(x => x.AddElementCommands)
            .Select(x => x == null
                ? Observable.Return(x)
                : Observable.FromEventPattern<NotifyCollectionChangedEventHandler, NotifyCollectionChangedEventArgs>(
                        h => x.CollectionChanged += h, h => x.CollectionChanged -= h)
                    .Select(_ => x)
                    .StartWith(x))
            .Switch()
            .Subscribe(x =>
            {
                // The same flyout is refilled on every change of AddElementCommands or of its
                // items, so a view bound earlier sees the current commands.
                AddCommandsFlyout.ItemsSource = null;

                // For a null or empty collection ItemsSource stays null, so the flyout shows no
                // items.
                if (x != null && x.Any())
                {
                    AddCommandsFlyout.ItemsSource = x.Select(name => new MenuItem() { Header = name.elementName, Command = name.command })
                        .ToList();
                }
            });
    }

    /// <summary>
    /// Adds an element unless one with the same Id is already listed, in which case nothing is
    /// added; a null element throws inside the delegate, so ExecuteWithMessage receives the
    /// exception instead of the caller.
    /// </summary>
    protected async Task DodajElement(IListElement element)
    {
        await TaskExecutionHelper.ExecuteWithMessage(() =>
            {
                if (element != null)
                {
                    // Ids are compared with string ==, which is ordinal and case-sensitive, so
                    // "A1" and "a1" count as different elements.
                    if (!Elementy.Any(x => x.Id == element.Id))
                    {
                        Elementy.Add(element);
                    }
                }
                else
                {
                    throw new ArgumentNullException(nameof(element));
                }
            }, MessageClient, "Dodano element do projektu",
            " Wystąpił problem przy dodaniu elementu do projektu");
    }

    /// <summary>
    /// Unlike DodajElement, this makes no Id check: whatever Clone returns is added as is, next to
    /// the original.
    /// </summary>
    private async Task KopiujElement()
    {
        await TaskExecutionHelper.ExecuteWithMessage(() =>
        {
            if (AktywnyElement != null)
            {
                var element = AktywnyElement.Clone() as IListElement;
                Elementy.Add(element);
            }
        }, MessageClient, "Dodano kopię elementu szablonu",
            " Wystąpił problem przy dodaniu elementu do projektu");
    }

    /// <summary>
    /// The selection is cleared on every run, even when nothing was selected.
    /// </summary>
    private async Task UsunElement()
    {
        await TaskExecutionHelper.ExecuteWithMessage(() =>
        {
            if (AktywnyElement != null)
            {
                Elementy.Remove(AktywnyElement);
            }

            AktywnyElement = null;
        }, MessageClient, "Usunięto element z szablonu",
            "Wystąpił problem przy usuwaniu elementu z szablonu");
    }
}
