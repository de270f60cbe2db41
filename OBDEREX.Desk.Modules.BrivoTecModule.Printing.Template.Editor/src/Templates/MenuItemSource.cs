/*
 * Menu item model that a view can bind to for a header, a command and an icon. Header raises
 * change notifications on its own. Command and Ico are plain properties, so each activation raises
 * notifications for all three so that bound views re-read them.
 */
using Avalonia.Controls;
using Material.Icons;
using ReactiveUI;
using System;
using System.Reactive;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.Templates
{
    public class MenuItemSource : ReactiveObject, IActivatableViewModel
    {
        private string _Header;
        public string Header
        {
            get => _Header;
            set => this.RaiseAndSetIfChanged(ref _Header, value);
        }
        /// <summary>
        /// The default is a no-op command, so the item can be bound before a real command is
        /// assigned.
        /// </summary>
        public ReactiveCommand<Unit, Unit> Command { get; set; } = ReactiveCommand.Create(() => { });
        /// <summary>
        /// CheckboxBlankOff is the default icon until Ico is set.
        /// </summary>
        public MaterialIconKind Ico { get; set; } = MaterialIconKind.CheckboxBlankOff;
        public ViewModelActivator Activator { get; } = new ViewModelActivator();

        public MenuItemSource()
        {
            // Registers HandleActivation to run on every activation of the item.
            this.WhenActivated(HandleActivation);
        }

        /// <summary>
        /// Command and Ico raise no notification when they are set, so raising all three here is
        /// what makes a bound view pick up values assigned before activation.
        /// </summary>
        private void HandleActivation(System.Reactive.Disposables.CompositeDisposable disposables)
        {
            this.RaisePropertyChanged(nameof(Header));
            this.RaisePropertyChanged(nameof(Command));
            this.RaisePropertyChanged(nameof(Ico));
        }

    }
}
