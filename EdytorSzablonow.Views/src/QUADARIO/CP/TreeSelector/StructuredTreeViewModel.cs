// Written from its caller (NewEdytorSzablonowViewModel): the nodes of the tree and the chosen one.
using DynamicData.Binding;
using QUADARIO.CP.TreeSelector.Models;
using ReactiveUI;

namespace QUADARIO.CP.TreeSelector
{
    public class StructuredTreeViewModel : ReactiveObject
    {
        private ReactiveNode _selectedNode;

        public ObservableCollectionExtended<ReactiveNode> Nodes { get; } = new();

        public ReactiveNode SelectedNode
        {
            get => _selectedNode;
            set => this.RaiseAndSetIfChanged(ref _selectedNode, value);
        }
    }
}
