/*
 * One group of settings shown in the window, with an edit toggle. The command flips IsEnabled and
 * switches the button label between "Edytuj" and "Zapisz". Leaving edit mode writes all settings
 * of SettingsContainer.Instance to the settings JSON file.
 */
using System.Diagnostics.CodeAnalysis;
using System.Reactive;
using DynamicData;
using QUADARIO.Module.Common.Base;
using QUADARIO.Module.Common.Models;
using OBDEREX.Desk.Common.Settings;
using OBDEREX.Desk.Common.Providers;
using DynamicData.Binding;
using ReactiveUI.SourceGenerators;
using ReactiveUI;

namespace OBDEREX.Desk.ViewModels;

public partial class UstawienieGroupViewModel : ReactiveObject
{
    [Reactive] private bool _isEnabled;

    [Reactive]
    private string _groupName = string.Empty;

    [Reactive]
    private string _buttonName = "Edytuj";

    public ObservableCollectionExtended<SettingViewModel> Settings { get; set; } = new();

    [ReactiveCommand]
    private void EnableToEdit()
    {
        IsEnabled = !IsEnabled;
        ButtonName = IsEnabled ? "Zapisz" : "Edytuj";

        // The save happens only on the toggle back out of edit mode, not on entering it.
        if (!IsEnabled)
        {
            SettingsContainer.Instance.SaveSettingsToJsonFile(PathsProvider.Instance.SettingsJsonPath());
        }
    }
}
