/*
 * A table-row view model whose cells are held in Columns, an observable collection that starts
 * empty.
 */
using System.Reactive.Disposables;
using DynamicData.Binding;
using QUADARIO.Module.Common.Base;
using ReactiveUI;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.ViewModels;

public class RowWrapper : ActivatableViewModelBase<RowWrapper>, IActivatableViewModel
{
    public ObservableCollectionExtended<CellWrapper> Columns { get; set; } = new();

    public ViewModelActivator Activator { get; } = new();
}
