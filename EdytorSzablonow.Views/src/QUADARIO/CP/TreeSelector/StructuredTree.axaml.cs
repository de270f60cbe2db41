// Written from its caller (NewEdytorSzablonowView): shows StructuredTreeViewModel.Nodes as a tree;
// choosing a selectable node sets SelectedNode.
using System.Reactive.Disposables;
using System.Reactive.Linq;
using QUADARIO.CP.TreeSelector.Models;
using ReactiveUI;
using ReactiveUI.Avalonia;

namespace QUADARIO.CP.TreeSelector
{
    public partial class StructuredTree : ReactiveUserControl<StructuredTreeViewModel>
    {
        /// <summary>
        /// Bindings and the selection subscription exist only while the control is activated and
        /// are disposed when it deactivates, so a reused control never feeds an old view model.
        /// </summary>
        public StructuredTree()
        {
            InitializeComponent();
            this.WhenActivated(disposables =>
            {
                this.OneWayBind(ViewModel, vm => vm.Nodes, v => v.Nodes.ItemsSource).DisposeWith(disposables);
                // OfType drops null and foreign items, and a node whose IsSelectable is false
                // leaves SelectedNode at its last value. The null check covers a view shown before
                // its ViewModel is set.
                this.WhenAnyValue(v => v.Nodes.SelectedItem)
                    .OfType<ReactiveNode>()
                    .Where(node => node.IsSelectable)
                    .Subscribe(node => { if (ViewModel != null) ViewModel.SelectedNode = node; })
                    .DisposeWith(disposables);
            });
        }
    }
}
