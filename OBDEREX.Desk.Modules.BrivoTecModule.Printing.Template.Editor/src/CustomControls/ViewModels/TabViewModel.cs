/*
 * Models one serializable tab that holds a list of input elements and keeps its Count in step with
 * that list. HandleBeforeActivatedCommon creates the list if it is absent and builds AddPanel.
 * HandleActivationCommon then subscribes, for the life of the activation, to the list size and to
 * each element's Delete and Copy signals. Delete removes the element that raised it, Copy appends
 * a new expanded element with that element's settings, and AddPanel appends an element derived
 * from the last one. Header, Count and the list are data members, while the command is left out of
 * serialization.
 */
namespace OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.ViewModels;

using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.ViewModels.Properties;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.Views.Properties;
using QUADARIO.Module.Common.Base;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.Diagnostics;
using ReactiveUI;
using System.Reactive.Disposables;
using Avalonia.VisualTree;
using System.Reactive;
using System;
using DynamicData;
using DynamicData.Binding;
using System.Linq;
using System.Reactive.Linq;
using OBDEREX.Desk.Common.Settings;

[DataContract]
public class TabViewModel : ActivatableViewModelBase<TabViewModel>
{
    /// <summary>
    /// Token inserted between successive prefixes and separators when AddPanel derives a new
    /// element.
    /// </summary>
    private static readonly string NL = "${NL}";

    private string _header = string.Empty;

    [DataMember]
    public string Header
    {
        get => this._header;

        set { this.RaiseAndSetIfChanged(ref this._header, value); }
    }

    private int _count;

    [DataMember]
    public int Count
    {
        get => this._count;

        set { this.RaiseAndSetIfChanged(ref this._count, value); }
    }

    [DataMember]
    public ObservableCollectionExtended<InputAggregateViewModel> SourceOfControls { get; set; }

    [IgnoreDataMember]
    public ReactiveCommand<TabViewModel, Unit> AddPanel { get; set; }

    /// <summary>
    /// The elements and AddPanel are kept: the tab's view unloads whenever another tab is chosen,
    /// and AddPanel is created only once, in HandleBeforeActivatedCommon.
    /// </summary>
    protected override void HandleDeactivation()
    {
        base.HandleDeactivation();
    }

    protected override void HandleBeforeActivatedCommon()
    {
        this.SourceOfControls ??= new();

        // AddPanel is enabled while the list exists; the Count term only makes the check run again
        // when Count changes.
        var canAddPanel = this.WhenAnyValue(
                    x => x.SourceOfControls,
                    x => x.Count,
                    (x, y) => x != null);

        this.AddPanel = ReactiveCommand.Create<TabViewModel>(tab =>
        {
            var content = new InputAggregateViewModel();
            // The new element is derived from this tab's last element, but it is added to the tab
            // passed in as the parameter.
            var lastElement = this.SourceOfControls.LastOrDefault();

            if (lastElement is not null)
            {
                foreach (var item in this.SourceOfControls)
                {
                    item.IsExpanded = false;
                }

                // Each new element extends the previous one with the NL token: PrefixStart "A"
                // becomes "A${NL}" and SeparatorTag "S" becomes "${NL}S", while PrefixStop is
                // copied unchanged.
                content.PrefixStart = lastElement.PrefixStart + NL;
                content.SeparatorTag = NL + lastElement.SeparatorTag;
                content.PrefixStop = lastElement.PrefixStop;
                content.Nazwa = "Nowy element";
            }

            // Only the newest element is expanded, because the existing ones were just collapsed;
            // when the list is empty, the element keeps its defaults apart from this flag.
            content.IsExpanded = true;

            tab.SourceOfControls?.Add(content);
        }, canAddPanel);

    }

    protected override void HandleActivationCommon(CompositeDisposable disposables)
    {
        // The Where skips the write when Count already equals the list size, so setting Count does
        // not trigger another write.
        this.WhenAnyValue(x => x.Count, y => y.SourceOfControls, z => z.SourceOfControls.Count)
            .Where(x => x.Item2 != null && x.Item1 != x.Item2.Count)
            .SubscribeOn(RxApp.MainThreadScheduler)
            .Subscribe(x => this.Count = x.Item2.Count)
            .DisposeWith(disposables);

        // MergeMany follows the change set, so elements added later, copies included, are watched
        // as well.
        this.SourceOfControls.ToObservableChangeSet()
            .MergeMany(x => x.Delete.Select(_ => x))
            .Where(x => x != null)
            .ObserveOn(RxApp.MainThreadScheduler)
            .Subscribe(x =>
            {
                this.SourceOfControls.Remove(x);
                this.Logger.Debug("Delete");
            })
            .DisposeWith(disposables);

        this.SourceOfControls.ToObservableChangeSet()
            .MergeMany(x => x.Copy.Select(_ => x))
            .Where(x => x != null)
            .Select(x =>
            {
                // Built before ObserveOn, so this runs on the thread that raised Copy; only the
                // Add below is moved to the main thread scheduler.
                var content = new InputAggregateViewModel()
                {
                    PrefixStart = x.PrefixStart,
                    PrefixStop = x.PrefixStop,
                    SeparatorTag = x.SeparatorTag,
                    Nazwa = x.Nazwa,
                    IsExpanded = true
                };
                content.SourceOfTypes.AddRange(x.SourceOfTypes);

                return content;
            })
            .ObserveOn(RxApp.MainThreadScheduler)
            .Subscribe(content =>
            {
                // The copy is appended at the end of the list, not placed next to its source.
                this.SourceOfControls.Add(content);
                this.Logger.Debug("copy");
            })
            .DisposeWith(disposables);
    }

    public override string ToString()
    {
        return $"{Header} {Count} {this.SourceOfControls.ToString()}";
    }
}
