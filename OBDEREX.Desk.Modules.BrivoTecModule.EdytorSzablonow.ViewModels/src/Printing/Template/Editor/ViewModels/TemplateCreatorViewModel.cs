/*
 * Backs the screen that builds a print template. It holds the template's name, type, design size
 * and a list of element view models, and keeps a save flag and an error text in step with them.
 * Services and empty collections are set up before activation, while commands and property
 * subscriptions are created on activation and disposed with it. Adding or removing an element, and
 * each change of TemplateType, run SetSaveButton. SetSaveButton combines replacement checks with
 * the validator's output into ValidationErrors and enables saving only when that text is empty.
 */
using Autofac;
using QUADARIO.Module.Common.Base;
using QUADARIO.Module.Common.Exceptions;
using OBDEREX.Desk.Common.Settings.Attributes;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.ViewModels.Metatags;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.ViewModels.TemplateObjects;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.IO;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.TemplateObjects.Bases;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.Validation;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.ViewModels.Helpers;
using QUADARIO.Module.Common.Helpers;
using QUADARIO.Module.Common.Models;
using ReactiveUI;
using System.Reactive;
using System.Reactive.Disposables;
using System.Runtime.Serialization;
using System.Text;
using DynamicData.Binding;


namespace OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.ViewModels
{
    [DataContract]
    public class TemplateCreatorViewModel : ActivatableAndRoutableViewModelBase<TemplateCreatorViewModel>
    {
        /// <summary>
        /// Passed as the module name with every message sent through ExecuteWithMessage.
        /// </summary>
        private const string ModuleName = "Edytor szablonów - Kreacja szablonu";
        
        /// <summary>
        /// Element kind used by the next AddTemplateElement call; it serves both as the key for
        /// creating the element and as the prefix of its name.
        /// </summary>
        private string _elementType = string.Empty;

        private string _templateName = string.Empty;

        private string _templateType = string.Empty;

        private int _designWidth;

        private int _designHeight;

        private bool _isContentTabAvailable;

        private bool _canSaveTemplate;

        /// <summary>
        /// Stays null until the first SetSaveButton run, which resets it to empty before appending.
        /// </summary>
        private string _validationErrors;

        private string _validationTitle;
    
        [DataMember]
        public string ElementType
        {
            get => _elementType;
            set
            {
                // RaiseAndSetIfChanged stores the value and raises a change notification only when
                // it differs, so bound views and WhenAnyValue subscribers react just to real
                // changes.
                this.RaiseAndSetIfChanged(ref _elementType, value);
            }
        }

        [DataMember]
        public string TemplateName
        {
            get => _templateName;
            set
            {
                this.RaiseAndSetIfChanged(ref _templateName, value);
            }
        }

        /// <summary>
        /// Each change of this value, seen through the subscription made on activation, reruns
        /// validation via ReplacementSourceChange.
        /// </summary>
        [DataMember]
        public string TemplateType
        {
            get => _templateType;
            set
            {
                this.RaiseAndSetIfChanged(ref _templateType, value);
            }
        }

        [DataMember]
        public int DesignWidth
        {
            get => _designWidth;
            set
            {
                this.RaiseAndSetIfChanged(ref _designWidth, value);
            }
        }

        [DataMember]
        public int DesignHeight
        {
            get => _designHeight;
            set
            {
                this.RaiseAndSetIfChanged(ref _designHeight, value);
            }
        }

        [DataMember]
        public bool IsContentTabAvailable
        {
            get => _isContentTabAvailable;
            set
            {
                this.RaiseAndSetIfChanged(ref _isContentTabAvailable, value);
            }
        }

        /// <summary>
        /// Set only by SetSaveButton: true exactly when ValidationErrors is empty.
        /// </summary>
        [DataMember]
        public bool CanSaveTemplate
        {
            get => _canSaveTemplate;
            set { this.RaiseAndSetIfChanged(ref _canSaveTemplate, value); }
        }

        /// <summary>
        /// Starts true so the warning is shown before the first validation has run.
        /// </summary>
        private bool _showWarning = true;

        [DataMember]
        public bool ShowWarning
        {
            get { return _showWarning; }
            set
            {
                this.RaiseAndSetIfChanged(ref _showWarning, value);
            }
        }

        [DataMember]
        public string ValidationErrors
        {
            get => _validationErrors;
            set { this.RaiseAndSetIfChanged(ref _validationErrors, value); }
        }

        [DataMember]
        public string ValidationTitle
        {
            get => _validationTitle;
            set { this.RaiseAndSetIfChanged(ref _validationTitle, value); }
        }

        /// <summary>
        /// These members and the services and commands below carry no DataMember, so only the
        /// marked properties take part in data-contract serialization.
        /// </summary>
        public IAsyncTemplateReaderProvider TemplateReader { get; private set; }

        public IAsyncTemplateWriterProvider TemplateWriter { get; private set; }

        public ITemplateConverterProvider<TemplateCreatorViewModel> TemplateConverter { get; private set; }

        public ObservableCollectionExtended<IContentReplacementViewModel> ContentReplacements { get; set; }

        public ObservableCollectionExtended<IIdentityViewModel> TemplateElements { get; set; }

        public ReactiveCommand<Unit, Unit> ReplacementSourceChangeCommand { get; set; }

        public ReactiveCommand<Unit, Unit> AddTemplateElementCommand { get; set; }

        public ReactiveCommand<string, Unit> CopyTemplateElementCommand { get; set; }

        public ReactiveCommand<string, Unit> RemoveTemplateElementCommand { get; set; }

        public ReactiveCommand<Unit, Task> SaveTemplateCommand { get; set; }

        public ReactiveCommand<Unit, Task> ReadTemplateCommand { get; set; }
        public ReactiveCommand<Unit, Unit> ActivateVisibilityTabCommand { get; set; }
        
        public IMessageGroupClient MessageClient { get; set; }
        /// <summary>
        /// Resolved before activation; SetSaveButton calls it whenever the element list is
        /// non-empty, so it must be set before any element is added.
        /// </summary>
        public IPrintTemplateValidator Validator { get; set; }

        protected override void HandleActivationInDebug(CompositeDisposable disposables)
        {
            // Registers views for the view models found in the executing assembly with Splat's
            // locator.
            Splat.Locator.CurrentMutable.RegisterViewsForViewModels(System.Reflection.Assembly.GetExecutingAssembly());
        }

        protected override void HandleBeforeActivatedCommon()
        {
            // Runs before activation, so the services and the two empty collections exist before
            // the commands and subscriptions created in HandleActivationCommon can reach them.
            TemplateConverter = this.Resolve<ITemplateConverterProvider<TemplateCreatorViewModel>>();
            MessageClient = this.Resolve<IMessageGroupClient>();
            TemplateElements = [];
            ContentReplacements = [];
            Validator = this.Resolve<IPrintTemplateValidator>();
        }

        protected override void HandleBeforeActivatedInDebug()
        {
            Splat.Locator.CurrentMutable.RegisterViewsForViewModels(System.Reflection.Assembly.GetExecutingAssembly());
            // Empties any elements left in the list when a debug activation starts.
            TemplateElements.Clear();
        }

        protected override void HandleActivationCommon(CompositeDisposable disposables)
        {
            ValidationTitle = "Projekt etykiety zawiera błędy !";
            // Each command and subscription is tied to the activation's CompositeDisposable, so
            // all are disposed together with it and rebuilt on the next activation.
            RemoveTemplateElementCommand = ReactiveCommand.CreateFromTask<string>(x => RemoveTemplateElement(x)).DisposeWith(disposables);

            CopyTemplateElementCommand = ReactiveCommand.CreateFromTask<string>(x => CopyTemplateElement(x)).DisposeWith(disposables);
            
            AddTemplateElementCommand = ReactiveCommand.CreateFromTask(AddTemplateElement).DisposeWith(disposables);

            SaveTemplateCommand = ReactiveCommand.Create(SaveTemplate).DisposeWith(disposables);

            ReadTemplateCommand = ReactiveCommand.Create(ReadTemplate).DisposeWith(disposables);

            ReplacementSourceChangeCommand = ReactiveCommand.Create(ReplacementSourceChange).DisposeWith(disposables);

            ActivateVisibilityTabCommand = ReactiveCommand.Create(ActivateVisibilityTab).DisposeWith(disposables);

            // WhenAnyValue emits the current value when subscribed, so validation runs once on
            // activation and again on every TemplateType change.
            this.WhenAnyValue(x => x.TemplateType).Subscribe(_ => ReplacementSourceChange()).DisposeWith(disposables);
            this.WhenAnyValue(x => x.TemplateType, x => x.TemplateName).Subscribe(_ => ActivateVisibilityTab()).DisposeWith(disposables);
        }
        
        private Task RemoveTemplateElement(string id)
        {
            var scenario = () =>
            {
                // Only the first element with the matching Id is removed; an unknown id removes
                // nothing, yet validation still reruns.
                var item = TemplateElements.FirstOrDefault(x => x.Id == id);
                if (item != null)
                    TemplateElements.Remove(item);
                SetSaveButton();
            };
            return ExecuteWithMessage(scenario, "Usunięto element z projektu szablonu", "Wystąpił problem przy usuwaniu elementu szablonu");
        }

        private Task AddTemplateElement()
        {
            var scenario = () =>
            {
                // Counts existing elements of the same kind: the name must start with ElementType
                // and the element must carry a DescriptionAttribute whose second tuple item equals
                // ElementType. With Label 0 and Label 1 present and ElementType Label, number is 2
                // and the new element is named Label 2.
                var number = this.TemplateElements
                    .Where(x => x.FragmentName.StartsWith(ElementType) && x.GetAttributes<System.ComponentModel.DescriptionAttribute>().Any(t => t.Item2 == ElementType))
                    .Count();
                // The helper builds a new element view model for the kind; StoreTemplateElement
                // then appends it and revalidates.
                var item = TemplateElementViewModelHelper.CreateTemplateElement(ElementType);
                item.FragmentName = ElementType + $" {number}";
                StoreTemplateElement(item);
            };
            return ExecuteWithMessage(scenario, "Dodano nowy element do projektu szablonu", "Wystąpił problem przy dodaniu elementu do projektu szablonu");
        }

        private Task CopyTemplateElement(string id)
        {
            var scenario = () =>
            {
                var item = TemplateElements.FirstOrDefault(x => x.Id == id);
            };
            return ExecuteWithMessage(scenario, "Dodano kopię elementu szablonu", "Wystąpił problem przy tworzeniu kopii elementu szablonu");

        }

        /// <summary>
        /// Hands the action, the success text, the failure text, MessageClient and ModuleName to
        /// the extension method that runs it.
        /// </summary>
        private Task ExecuteWithMessage(Action scenario, string okMessage, string errorMessage) => scenario.ExecuteWithMessage(MessageClient, okMessage, errorMessage, ModuleName);

        /// <summary>
        /// Internal so other code in this assembly can add an element and have the save state
        /// recomputed in the same step.
        /// </summary>
        internal void StoreTemplateElement(IIdentityViewModel model)
        {
            this.TemplateElements.Add(model);
            SetSaveButton();
        }

        private async Task ReadTemplate()
        {
        }

        private async Task SaveTemplate()
        {
        }

        /// <summary>
        /// Marks each replacement as highlighted when some content element contains its
        /// ReplacementValue. Returns one bullet line for every required replacement left
        /// unhighlighted, or an empty string when there is none.
        /// </summary>
        string CheckReplacement()
        {
            foreach (var replacement in this.ContentReplacements)
            {
                // Elements that are not IContentTemplateObject are dropped by the as-cast and null
                // filter, so only content elements count.
                bool result = this.TemplateElements.Select(x => x as IContentTemplateObject).Where(x => x != null).Where(x => x.Content.Contains(replacement.ReplacementValue)).Any();
                replacement.IsHighlighted = result;
            }
            // Holds all required replacements; the loop below keeps only those not found. Example:
            // required A found and required B not found give a single line for B, which blocks
            // saving.
            var notValid = this.ContentReplacements.Where(x => x.Required).ToList();
            var result1 = string.Empty;
            if (notValid.Any())
            {
                var builder = new StringBuilder();
                foreach (var item in notValid.Where(x => !x.IsHighlighted))
                {
                    builder.AppendLine($"• Zamiennik \"{item.ReplacementName}\" nie jest ustawiony wśród elementów ");
                }
                result1 = builder.ToString();
            }
            return result1;
        }

        /// <summary>
        /// Recomputes ValidationErrors from scratch on each call, so errors from earlier runs do
        /// not linger.
        /// </summary>
        void SetSaveButton()
        {
            ValidationErrors = string.Empty;
            if (ContentReplacements?.Any() == true)
                this.ValidationErrors += CheckReplacement();
            // An empty or missing element list skips the validator and adds its own error line, so
            // a project without elements cannot be saved.
            if (TemplateElements?.Any() == true)
                ValidationErrors += this.Validator.Validate(TemplateElements);
            else
                ValidationErrors += "• Projekt nie posiada żadnych elementów";
            // Saving is enabled and the warning hidden only when no check added any text;
            // ShowWarning is set to the opposite of CanSaveTemplate.
            this.CanSaveTemplate = string.IsNullOrEmpty(this.ValidationErrors);
            this.ShowWarning = !this.CanSaveTemplate;
        }

        void ActivateVisibilityTab()
        {

        }

        void ReplacementSourceChange()
        {
            // Rechecks replacements and elements through the same path used after element edits.
            SetSaveButton();
        }
    }
}
