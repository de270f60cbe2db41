/*
 * Debounces search text: while the view model is active, Search changes wait until 400 ms pass
 * with no newer value, are trimmed, then on the main thread go over the message bus under
 * "filter.view" and into SearchPublish.
 */
using ReactiveUI;
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;

namespace QUADARIO.CP.Wyszukiwarka
{
    public class WyszukiwarkaViewModel : ReactiveObject, IActivatableViewModel
    {
        private string _search = string.Empty;
        private string _searchPublish;

        public string Search
        {
            get => _search;
            set => this.RaiseAndSetIfChanged(ref _search, value);
        }
        public string SearchPublish
        {
            get => _searchPublish;
            set => this.RaiseAndSetIfChanged(ref _searchPublish, value);
        }

        public ViewModelActivator Activator { get; }
        
        public WyszukiwarkaViewModel() {
            Activator = new ViewModelActivator();
            // The pipeline is built at each activation and disposed at deactivation, so changes
            // made while inactive are not published until the next activation.
            this.WhenActivated(HandleActivation);
        }

        private void HandleActivation(CompositeDisposable disposables)
        {
            SearchTextInApp(disposables);
        }

        private void SearchTextInApp(CompositeDisposable disposables)
        {
            // WhenAnyValue emits the current value on subscribe, so each activation republishes
            // the existing text after 400 ms; " abc " is sent as "abc".
            this.WhenAnyValue(x => x.Search)
                .Throttle(TimeSpan.FromMilliseconds(400))
                .Select(x => x?.Trim() ?? string.Empty)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(DoSearch)
                .DisposeWith(disposables);
        }

        private void DoSearch(string search)
        {
            // send to messagebus
            MessageBus.Current.SendMessage(search, "filter.view");
            SearchPublish = search ?? string.Empty;
        }
    }
}
