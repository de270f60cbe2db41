// Written from its caller (NewEdytorSzablonowViewModel): one node of the template tree.
using DynamicData.Binding;
using ReactiveUI;

namespace QUADARIO.CP.TreeSelector.Models
{
    public class ReactiveNode : ReactiveObject
    {
        private string _displayName;
        private bool _isSelectable;
        private string _key;

        public string DisplayName
        {
            get => _displayName;
            set => this.RaiseAndSetIfChanged(ref _displayName, value);
        }

        /// <summary>Only selectable nodes become the tree's SelectedNode.</summary>
        public bool IsSelectable
        {
            get => _isSelectable;
            set => this.RaiseAndSetIfChanged(ref _isSelectable, value);
        }

        public string Key
        {
            get => _key;
            set => this.RaiseAndSetIfChanged(ref _key, value);
        }

        public ObservableCollectionExtended<ReactiveNode> Children { get; } = new();
    }
}
