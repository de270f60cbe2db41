/*
 * Loads this log view's XAML, stores its named controls in fields, and binds them to LogViewModel
 * while the view is active: the DataGrid shows the model's Logs one-way, two buttons run the
 * model's commands, and three radio buttons sync their checked state both ways. Each binding is
 * added to the activation's disposables, so it is torn down when the view deactivates.
 */
using Avalonia;
using Avalonia.Input;
using Avalonia.Markup.Xaml;
using OBDEREX.Desk.Modules.LogModule.ViewModels;
using QUADARIO.Module.Common.Base;
using ReactiveUI;
using System.Reactive.Disposables;

namespace OBDEREX.Desk.Modules.LogModule.Views
{
    public class LogView : ReactiveRoutableUserControlBase<LogViewModel>
    {
        internal global::QUADARIO.CP.Wyszukiwarka.Wyszukiwarka? Wyszukiwaraka;
        internal global::Avalonia.Controls.RadioButton? SearchBrivoTec;
        internal global::Avalonia.Controls.RadioButton? SearchEzdGarvatra;
        internal global::Avalonia.Controls.RadioButton? SearchAll;
        internal global::Avalonia.Controls.Button? Wyslij;
        internal global::Avalonia.Controls.Button? Eksportuj;
        internal global::Avalonia.Controls.DataGrid? Logs;

        public LogView()
        {
            // Runs before activation so that the fields read by the bindings below are already
            // filled.
            this.InitializeComponent();
            this.WhenActivated(disposables =>
            {
                this.OneWayBind(ViewModel, model => model.Logs, window => window.Logs.ItemsSource).DisposeWith(disposables);
                this.BindCommand(ViewModel, model => model.ZipCommand, view => view.Wyslij).DisposeWith(disposables);
                this.BindCommand(ViewModel, model => model.EksportujCommand, view => view.Eksportuj).DisposeWith(disposables);
                this.Bind(ViewModel, model => model.SearchBrivoTec, view => view.SearchBrivoTec.IsChecked).DisposeWith(disposables);
                this.Bind(ViewModel, model => model.SearchEzdGarvatra, view => view.SearchEzdGarvatra.IsChecked).DisposeWith(disposables);
                this.Bind(ViewModel, model => model.SearchAll, view => view.SearchAll.IsChecked).DisposeWith(disposables);
            });
        }

        /// <summary>
        /// When loadXaml is false, the XAML load is skipped but names are still looked up; with no
        /// name scope, every field is set to null.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        public void InitializeComponent(bool loadXaml = true)
        {
            if (loadXaml)
            {
                global::Avalonia.Markup.Xaml.AvaloniaXamlLoader.Load(this);
            }
            var nameScope = global::Avalonia.Controls.NameScopeExtensions.FindNameScope((global::Avalonia.LogicalTree.ILogical)this);
            this.Wyszukiwaraka = (nameScope != null) ? global::Avalonia.Controls.NameScopeExtensions.Find<global::QUADARIO.CP.Wyszukiwarka.Wyszukiwarka>(nameScope, "Wyszukiwaraka") : null;
            this.SearchBrivoTec = (nameScope != null) ? global::Avalonia.Controls.NameScopeExtensions.Find<global::Avalonia.Controls.RadioButton>(nameScope, "SearchBrivoTec") : null;
            this.SearchEzdGarvatra = (nameScope != null) ? global::Avalonia.Controls.NameScopeExtensions.Find<global::Avalonia.Controls.RadioButton>(nameScope, "SearchEzdGarvatra") : null;
            this.SearchAll = (nameScope != null) ? global::Avalonia.Controls.NameScopeExtensions.Find<global::Avalonia.Controls.RadioButton>(nameScope, "SearchAll") : null;
            this.Wyslij = (nameScope != null) ? global::Avalonia.Controls.NameScopeExtensions.Find<global::Avalonia.Controls.Button>(nameScope, "Wyslij") : null;
            this.Eksportuj = (nameScope != null) ? global::Avalonia.Controls.NameScopeExtensions.Find<global::Avalonia.Controls.Button>(nameScope, "Eksportuj") : null;
            this.Logs = (nameScope != null) ? global::Avalonia.Controls.NameScopeExtensions.Find<global::Avalonia.Controls.DataGrid>(nameScope, "Logs") : null;
        }
    }
}
