/*
 * View model of the settings window. On activation it builds one group view model per setting
 * group on a task pool thread, using the SettingDescriptionAttribute entries found on
 * SettingsKeys. It then swaps the groups into Settings on the main thread and posts an information
 * message. Each entry becomes a SettingViewModel through a chain of type detectors; the first that
 * matches the declared type and can read the value wins. Disposing the activation's disposables
 * saves the container to the settings JSON file. Services are resolved from Splat on first use and
 * cached.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using DynamicData.Binding;
using OBDEREX.Desk.Common.Settings;
using OBDEREX.Desk.Common.Settings.Attributes;
using OBDEREX.Desk.Common.Providers;
using OBDEREX.Desk.Models.Enums;
using OBDEREX.Desk.ViewModels.Providers;
using QUADARIO.Module.Common.Base;
using QUADARIO.Module.Common.Models;
using ReactiveUI;
using ReactiveUI.SourceGenerators;
using Splat;

namespace OBDEREX.Desk.ViewModels;

public partial class UstawieniaWindowViewModel : ActivatableAndRoutableViewModelBase<UstawieniaWindowViewModel>
{
    [Reactive] private bool _enableTabs;

    public ObservableCollectionExtended<UstawienieGroupViewModel> Settings { get; set; } = new();

    private IMessageGroupClient? _messageGroupClient;

    /// <summary>
    /// Cached after the first lookup; stays null, and is looked up again on the next access, if no
    /// client is registered.
    /// </summary>
    private IMessageGroupClient? MessageGroupClient => _messageGroupClient ??= Locator.Current.GetService<IMessageGroupClient>();

    private ISettingsContainer? _container;

    /// <summary>
    /// Cached after the first lookup; throws if no container is registered.
    /// </summary>
    private ISettingsContainer SettingsContainer => _container ??= Locator.Current.GetService<ISettingsContainer>() ?? throw new Exception("SettingsContainer not found");

    protected override void HandleDeactivation()
    {
        base.HandleDeactivation();
        // Drops the groups while the window is inactive; the next activation rebuilds them from
        // the container.
        Settings.Clear();
    }

    [ExcludeFromCodeCoverage(Justification = "Debug only")]
    protected override void HandleBeforeActivatedInDebug()
    {
        // Debug-only hook that fills the container from the SettingsKeys constants before
        // activation.
        SettingsContainer.InitializeSettingsFromSettingsKeysClassOfConstants();
        Logger.Debug("InitializeSettingsFromSettingsKeysClassOfConstants {FullName}", typeof(UstawieniaWindowViewModel).FullName);
    }

    protected override void HandleActivationCommon(CompositeDisposable disposables)
    {
        // The list is built off the UI thread. An empty result is filtered out, so it leaves
        // Settings untouched and sends no message. The collection is changed only after switching
        // to the main thread.
        Observable
            .Start(PobierzUstawienia, RxApp.TaskpoolScheduler)
            .Where(x => x.Count != 0)
            .ObserveOn(RxApp.MainThreadScheduler)
            .Subscribe(x =>
            {
                // Clear before AddRange so a repeated activation replaces the groups instead of
                // appending to them.
                Settings.Clear();
                Settings.AddRange(x);
                MessageGroupClient.SendInformation("Ustawienia załadowane", "Ustawienia");
            }).DisposeWith(disposables);

        // Runs SaveSettingsToFile when the activation's disposables are disposed, so edits are
        // written to disk when the window goes inactive.
        Disposable.Create(SaveSettingsToFile).DisposeWith(disposables);
    }

    private void SaveSettingsToFile()
    {
        SettingsContainer.SaveSettingsToJsonFile(PathsProvider.Instance.SettingsJsonPath());
    }

    private List<UstawienieGroupViewModel> PobierzUstawienia()
    {
        var result = new List<UstawienieGroupViewModel>();
        // Item1 is the attribute with group, type, description and multiselect data; Item2 is the
        // setting key.
        foreach (var oneSetting in new SettingsKeys().GetAttributes<SettingDescriptionAttribute>())
        {
            var settingGroup = new UstawienieGroupViewModel();
            // Groups appear in the order their names are first seen; later entries with the same
            // group name join the existing group.
            if (result.Any(x => x.GroupName == oneSetting.Item1.Group))
            {
                settingGroup = result.First(x => x.GroupName == oneSetting.Item1.Group);
            }
            else
            {
                settingGroup.GroupName = oneSetting.Item1.Group;
                result.Add(settingGroup);
            }

            // Because ??= calls a detector only while setting is null, each detector receives null
            // here, so the Locked flag it builds always comes from IsLocked.
            SettingViewModel? setting = null;
            setting ??= DetectSystemStringSetting(oneSetting, setting);
            setting ??= DetectSystemInt32Setting(oneSetting, setting);
            setting ??= DetectSystemBooleanSetting(oneSetting, setting);
            setting ??= DetectSystemInt64(oneSetting, setting);
            setting ??= DetectSystemDouble(oneSetting, setting);
            setting ??= DetectSystemDateTime(oneSetting, setting);

            // Null means either the declared type is not one of the six handled, or the container
            // could not read the value; both abort the whole load.
            if (setting is not null)
            {
                // If a key occurs twice in a group, the first entry is kept.
                if (settingGroup.Settings.All(x => x.Klucz != setting.Klucz))
                    settingGroup.Settings.Add(setting);
            }
            else
            {
                throw new Exception("Nie można zidentyfikować typu ustawienia dla klucza: " + oneSetting.Item2 + " w grupie: " + oneSetting.Item1.Group);
            }
        }

        return result;
    }

    /// <summary>
    /// Formats the value with ToString and the current culture, so the text depends on the
    /// machine's regional settings.
    /// </summary>
    private SettingViewModel? DetectSystemDateTime(Tuple<SettingDescriptionAttribute, string> oneSetting, SettingViewModel? setting)
    {
        if (oneSetting.Item1.Typ == "System.DateTime" && SettingsContainer.GetSettingDateTime(oneSetting.Item2, out var result))
        {
            var isLocked = SettingsContainer.IsLocked(oneSetting.Item2);

            setting = new SettingViewModel(oneSetting.Item2,
                                           result.ToString(),
                                           "System.DateTime",
                                           oneSetting?.Item1?.Group,
                                           oneSetting?.Item1?.Description ?? string.Empty,
                                           setting?.Locked ?? isLocked
                                          );
        }

        return setting;
    }

    /// <summary>
    /// ToString uses the current culture, so 1.5 becomes "1,5" under a Polish culture.
    /// </summary>
    private SettingViewModel? DetectSystemDouble(Tuple<SettingDescriptionAttribute, string> oneSetting, SettingViewModel? setting)
    {
        if (oneSetting.Item1.Typ == "System.Double" && SettingsContainer.GetSettingDouble(oneSetting.Item2, out var result))
        {
            var isLocked = SettingsContainer.IsLocked(oneSetting.Item2);

            setting = new SettingViewModel(oneSetting.Item2,
                                           result.ToString(),
                                           "System.Double",
                                           oneSetting?.Item1?.Group ?? string.Empty,
                                           oneSetting?.Item1?.Description ?? string.Empty,
                                           setting?.Locked ?? isLocked
                                          );
        }

        return setting;
    }

    private SettingViewModel? DetectSystemInt64(Tuple<SettingDescriptionAttribute, string> oneSetting, SettingViewModel? setting)
    {
        if (oneSetting.Item1.Typ == "System.Int64" && SettingsContainer.GetSettingLong(oneSetting.Item2, out var result))
        {
            var isLocked = SettingsContainer.IsLocked(oneSetting.Item2);

            setting = new SettingViewModel(oneSetting.Item2,
                                           result.ToString(),
                                           "System.Int64",
                                           oneSetting?.Item1?.Group ?? string.Empty,
                                           oneSetting?.Item1?.Description ?? string.Empty,
                                           setting?.Locked ?? isLocked
                                          );
        }

        return setting;
    }

    private SettingViewModel? DetectSystemBooleanSetting(Tuple<SettingDescriptionAttribute, string> oneSetting, SettingViewModel? setting)
    {
        if (oneSetting.Item1.Typ == "System.Boolean" && SettingsContainer.GetSettingBool(oneSetting.Item2, out var result))
        {
            var isLocked = SettingsContainer.IsLocked(oneSetting.Item2);

            setting = new SettingViewModel(oneSetting.Item2,
                                           result.ToString(),
                                           "System.Boolean",
                                           oneSetting?.Item1?.Group ?? string.Empty,
                                           oneSetting?.Item1?.Description ?? string.Empty,
                                           setting?.Locked ?? isLocked
                                          );
        }

        return setting;
    }

    private SettingViewModel? DetectSystemInt32Setting(Tuple<SettingDescriptionAttribute, string> oneSetting, SettingViewModel? setting)
    {
        if (oneSetting.Item1.Typ == "System.Int32" && SettingsContainer.GetSettingInt(oneSetting.Item2, out var result))
        {
            var isLocked = SettingsContainer.IsLocked(oneSetting.Item2);

            setting = new SettingViewModel(oneSetting.Item2,
                                           result.ToString(),
                                           "System.Int32",
                                           oneSetting?.Item1?.Group ?? string.Empty,
                                           oneSetting?.Item1?.Description ?? string.Empty,
                                           setting?.Locked ?? isLocked
                                          );
        }

        return setting;
    }

    /// <summary>
    /// Strings split by Multiselect. A plain string gets the type "System.String". A multiselect
    /// string gets "System.String.List", with options taken from the attribute's Values; when those
    /// are null or empty, the options come from SettingsValuesProvider, which covers template file
    /// names and printer names.
    /// </summary>
    private SettingViewModel? DetectSystemStringSetting(Tuple<SettingDescriptionAttribute, string> oneSetting, SettingViewModel? setting)
    {
        if (oneSetting.Item1.Typ == "System.String" && SettingsContainer.GetSetting(oneSetting.Item2, out string result))
        {
            var isLocked = SettingsContainer.IsLocked(oneSetting.Item2);
            // The else-if below tests the opposite condition, so exactly one branch runs.
            if (!oneSetting.Item1.Multiselect)
            {
                setting = new SettingViewModel(oneSetting.Item2,
                                               result,
                                               "System.String",
                                               oneSetting?.Item1?.Group ?? string.Empty,
                                               oneSetting?.Item1?.Description ?? string.Empty,
                                               setting?.Locked ?? isLocked);
            }
            else if (oneSetting.Item1.Multiselect)
            {
                var items = oneSetting.Item1.Values ?? new List<string>();
                // An empty list declared on the attribute is treated like a missing one, so the
                // provider is asked.
                if (!items.Any())
                {
                    items = SettingsValuesProvider.Instance.GetSettings(oneSetting.Item2, "System.String");
                }

                setting = new SettingViewModel(oneSetting.Item2,
                                               result,
                                               "System.String.List",
                                               oneSetting?.Item1?.Group ?? string.Empty,
                                               oneSetting?.Item1?.Description ?? string.Empty,
                                               setting?.Locked ?? isLocked,
                                               true,
                                               items);
            }
        }

        return setting;
    }
}
