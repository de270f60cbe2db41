/*
 * Backs the template-creation screen, holding the template's name, type, design size, a list of
 * element view models and a list of content replacements. Services and both collections are set up
 * before activation, while commands and property subscriptions are created on activation and tied
 * to its disposables. Element commands run through ExecuteWithMessage. Storing or removing an
 * element, any property change of a stored element, and a template type change all end in
 * SetSaveButton, which rebuilds ValidationErrors and derives CanSaveTemplate and ShowWarning from
 * it. Reading and saving are handed to a resolved ITemplateIOProvider, which receives this view
 * model itself.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using QUADARIO.Module.Common.Base;
using QUADARIO.Module.Common.Models;
using DynamicData;
using DynamicData.Binding;
using Newtonsoft.Json;
using ReactiveUI;
using Splat;
using OBDEREX.Desk.Common.Settings.Attributes;
using QUADARIO.Module.Common.Exceptions;
using QUADARIO.Module.Common.Helpers;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Abstractions.TemplateObjects;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Abstractions.Validators;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Abstractions.Providers;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.Helpers;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.ViewModels.Abstractions;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.ViewModels.PrinterLanguageEditorViewModels;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.ViewModels
{
    public class TemplateCreatorViewModel : ActivatableAndRoutableViewModelBase<TemplateCreatorViewModel>
    {
        /// <summary>
        /// Module label passed along with every message sent through ExecuteWithMessage.
        /// </summary>
        private const string ModuleName = "Edytor szablonów - Kreacja szablonu";

        /// <summary>
        /// Element kind used by AddTemplateElement: it is passed to TemplateElementHelper to build
        /// the element and also becomes the new element's name prefix.
        /// </summary>
        private string _elementType;
        public string ElementType
        {
            get => _elementType;
            set => this.RaiseAndSetIfChanged(ref _elementType, value);
        }

        private string _templateName;
        public string TemplateName
        {
            get => _templateName;
            set => this.RaiseAndSetIfChanged(ref _templateName, value);
        }

        /// <summary>
        /// A change here re-runs ReplacementSourceChange through the subscription made in
        /// HandleActivationCommon.
        /// </summary>
        private string _templateType;
        public string TemplateType
        {
            get => _templateType;
            set => this.RaiseAndSetIfChanged(ref _templateType, value);
        }

        private int _designWidth;
        public int DesignWidth
        {
            get => _designWidth;
            set => this.RaiseAndSetIfChanged(ref _designWidth, value);
        }

        private int _designHeight;
        public int DesignHeight
        {
            get => _designHeight;
            set => this.RaiseAndSetIfChanged(ref _designHeight, value);
        }

        private bool _isContentTabAvailable = true;
        public bool IsContentTabAvailable
        {
            get => _isContentTabAvailable;
            set => this.RaiseAndSetIfChanged(ref _isContentTabAvailable, value);
        }

        /// <summary>
        /// Set by SetSaveButton: true exactly when ValidationErrors ends up empty.
        /// </summary>
        private bool _canSaveTemplate;
        public bool CanSaveTemplate
        {
            get => _canSaveTemplate;
            set => this.RaiseAndSetIfChanged(ref _canSaveTemplate, value);
        }

        /// <summary>
        /// Starts true so the warning shows before the first validation; after each SetSaveButton
        /// it is the inverse of CanSaveTemplate.
        /// </summary>
        private bool _showWarning = true;
        public bool ShowWarning
        {
            get => _showWarning;
            set => this.RaiseAndSetIfChanged(ref _showWarning, value);
        }

        /// <summary>
        /// Bullet-point messages collected by SetSaveButton, which rebuilds them from empty on
        /// every call.
        /// </summary>
        private string _validationErrors;
        public string ValidationErrors
        {
            get => _validationErrors;
            set => this.RaiseAndSetIfChanged(ref _validationErrors, value);
        }

        private string _validationTitle;
        public string ValidationTitle
        {
            get => _validationTitle;
            set => this.RaiseAndSetIfChanged(ref _validationTitle, value);
        }

        /// <summary>
        /// Replacement values that element content may contain. CheckReplacement sets IsHighlighted
        /// on each of them, and a required one found in no element's content blocks saving.
        /// </summary>
        public ObservableCollectionExtended<IContentReplacementViewModel> ContentReplacements { get; set; }

        /// <summary>
        /// Elements added through StoreTemplateElement get the shared commands and a change
        /// subscription that triggers revalidation; adding directly to this collection skips both.
        /// </summary>
        public ObservableCollectionExtended<IIdentityViewModel> TemplateElements { get; set; }

        public ReactiveCommand<Unit, Unit> ReplacementSourceChangeCommand { get; set; }

        public ReactiveCommand<Unit, Unit> AddTemplateElementCommand { get; set; }

        public ReactiveCommand<string, Unit> CopyTemplateElementCommand { get; set; }

        public ReactiveCommand<string, Unit> RemoveTemplateElementCommand { get; set; }

        public ReactiveCommand<Unit, Task> SaveTemplateCommand { get; set; }

        public ReactiveCommand<Unit, Task> ReadTemplateCommand { get; set; }

        public ReactiveCommand<Unit, Unit> ActivateVisibilityTabCommand { get; set; }

        public IMessageGroupClient MessageClient { get; set; }

        public IPrintTemplateValidator Validator { get; set; }

        protected override void HandleActivationInDebug(CompositeDisposable disposables)
        {
            Locator.CurrentMutable.RegisterViewsForViewModels(Assembly.GetExecutingAssembly());
        }

        /// <summary>
        /// Creates both collections and resolves the message client and validator. SetSaveButton,
        /// CheckReplacement and StoreTemplateElement all read these.
        /// </summary>
        protected override void HandleBeforeActivatedCommon()
        {
            MessageClient = this.Resolve<IMessageGroupClient>();
            TemplateElements = new ObservableCollectionExtended<IIdentityViewModel>();
            ContentReplacements = new ObservableCollectionExtended<IContentReplacementViewModel>();
            Validator = this.Resolve<IPrintTemplateValidator>();
        }

        /// <summary>
        /// Debug setup that empties the list and stores one sample text box element through
        /// StoreTemplateElement, so validation runs for it as for any other element.
        /// </summary>
        protected override void HandleBeforeActivatedInDebug()
        {
            Locator.CurrentMutable.RegisterViewsForViewModels(Assembly.GetExecutingAssembly());

            TemplateElements.Clear();
            TextBoxElementViewModel textBox = new()
            {
                Description = "Testowy opis",
                FragmentName = "Pole tekstowe 1",
                FragmentType = "Pole tekstowe"
            };
            StoreTemplateElement(textBox);
        }

        /// <summary>
        /// Commands are recreated on each activation and disposed together with its disposables.
        /// </summary>
        protected override void HandleActivationCommon(CompositeDisposable disposables)
        {
            ValidationTitle = "Projekt etykiety zawiera błędy !";
            RemoveTemplateElementCommand = ReactiveCommand.CreateFromTask<string>(x => RemoveTemplateElement(x)).DisposeWith(disposables);
            CopyTemplateElementCommand = ReactiveCommand.CreateFromTask<string>(x => CopyTemplateElement(x)).DisposeWith(disposables);
            AddTemplateElementCommand = ReactiveCommand.CreateFromTask(AddTemplateElement).DisposeWith(disposables);
            SaveTemplateCommand = ReactiveCommand.Create<Task>(SaveTemplate).DisposeWith(disposables);
            ReadTemplateCommand = ReactiveCommand.Create<Task>(ReadTemplate).DisposeWith(disposables);

            ReplacementSourceChangeCommand = ReactiveCommand.Create(ReplacementSourceChange).DisposeWith(disposables);

            ActivateVisibilityTabCommand = ReactiveCommand.Create(ActivateVisibilityTab).DisposeWith(disposables);

            // WhenAnyValue emits the current value on subscription, so ReplacementSourceChange,
            // and with it SetSaveButton, runs once right at activation as well as on each later
            // TemplateType change.
            this.WhenAnyValue(x => x.TemplateType)
                .Subscribe(t =>
                {
                    ReplacementSourceChange();
                }).DisposeWith(disposables);

            // Fires on a change to either TemplateType or TemplateName, and once at subscription.
            this.WhenAnyValue(x => x.TemplateType, x => x.TemplateName)
                .Subscribe(t =>
                {
                    ActivateVisibilityTab();
                }).DisposeWith(disposables);
        }

        /// <summary>
        /// usuwa element projektu szablonu
        /// </summary>
        /// <returns></returns>
        private Task RemoveTemplateElement(string id)
        {
            // Removes the element whose Id matches. An unknown id removes nothing, but the save
            // state is still recomputed.
            Action scenario = () =>
            {
                var element = TemplateElements.FirstOrDefault(x => x.Id == id);
                if (element != null)
                {
                    TemplateElements.Remove(element);
                }

                SetSaveButton();
            };
             return ExecuteWithMessage(scenario, "Usunięto element z projektu szablonu", "Wystąpił problem przy usuwaniu elementu szablonu");
        }

        /// <summary>
        /// tworzy element projektu szablonu
        /// </summary>
        /// <returns></returns>
        private Task AddTemplateElement()
        {
            Action scenario = () =>
            {
                var count = TemplateElements.Select(x => x.FragmentName.StartsWith(ElementType) 
                                                            && x.GetAttributes<DescriptionAttribute>().Any(t => t.Item2 == ElementType)).Count();

                // The helper builds the element from the ElementType string alone.
                IIdentityViewModel template = TemplateElementHelper.CreateTemplateElement(ElementType);

                // The name is ElementType, a space and count; for example, "Pole tekstowe" with a
                // count of 2 gives "Pole tekstowe 2".
                template.FragmentName = ElementType + $" {count}";

                StoreTemplateElement(template);
            };
            return ExecuteWithMessage(scenario, "Dodano nowy element do projektu szablonu", "Wystąpił problem przy dodaniu elementu do projektu szablonu");
        }

        /// <summary>
        /// tworzy kopię elementu projektu szablonu
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        private Task CopyTemplateElement(string id)
        {
            // Copies the matching element through TemplateElementHelper and stores the copy as a
            // new element, which also revalidates. An unknown id does nothing.
            Action scenario = () =>
            {
                var element = TemplateElements.FirstOrDefault(x => x.Id == id);
                if (element != null)
                {
                    IIdentityViewModel template = TemplateElementHelper.CopyTemplateElement(element);
                    StoreTemplateElement(template);
                }
            };
             return ExecuteWithMessage(scenario, "Dodano kopię elementu szablonu", "Wystąpił problem przy tworzeniu kopii elementu szablonu");
        }

        /// <summary>
        /// wykonuje scenariusz i wyświetla informację na temat wykonania
        /// </summary>
        /// <param name="scenario"></param>
        /// <returns></returns>
        private Task ExecuteWithMessage(Action scenario, string okMessage, string errorMessage)
        {
            return TaskExecutionHelper.ExecuteWithMessage(scenario, MessageClient, okMessage, errorMessage, ModuleName);
        }

        /// <summary>
        /// zapisuje element szablonu do wszystkich list widoku
        /// </summary>
        /// <param name="model"></param>
        internal void StoreTemplateElement(IIdentityViewModel model)
        {
            // The element receives this view model's own commands, so its remove and copy actions
            // come back here with its id.
            model.RemoveTemplateElementCommand = RemoveTemplateElementCommand;
            model.CopyTemplateElementCommand = CopyTemplateElementCommand;

            // Takes every public property name of the element's runtime type, so a change to any
            // of those properties recomputes the save state.
            var names = model.GetType().GetProperties().Select(x => x.Name).ToArray();

            model
            .WhenAnyPropertyChanged(names)
            .Subscribe(x =>
            {
                SetSaveButton();
            });

            // The element is added before SetSaveButton runs, so the new element is included in
            // validation.
            TemplateElements.Add(model);
            SetSaveButton();
        }

        private async Task ReadTemplate()
        {
            // The provider is resolved at call time and handed this whole view model.
            await this.Resolve<ITemplateIOProvider<TemplateCreatorViewModel>>().ReadTemplateAsync(this);
        }

        private async Task SaveTemplate()
        {
            await this.Resolve<ITemplateIOProvider<TemplateCreatorViewModel>>().WriteTemplateAsync(this);
        }

        /// <summary>
        /// sprawdza, czy zamienniki występują w elementach szablonu
        /// </summary>
        /// <returns></returns>
        private string CheckReplacement()
        {
            // First pass: a replacement is highlighted when at least one element implementing
            // IContentTemplateObject has Content containing its ReplacementValue. Elements without
            // that interface are skipped.
            foreach (var replacement in ContentReplacements)
            {
                var exists = TemplateElements
                    .Select(x => x as IContentTemplateObject)
                    .Where(x => x != null)
                    .Where(x => x.Content.Contains(replacement.ReplacementValue))
                    .Any();

                replacement.IsHighlighted = exists;
            }

            // Second pass: only required replacements left unhighlighted produce an error, one
            // bullet line each. For example, with required A found and required B not found, the
            // result is one line naming B. Optional replacements never add errors.
            List<IContentReplacementViewModel> replacements = ContentReplacements.Where(x => x.Required).ToList();
            string errors = string.Empty;

            if (replacements.Any())
            {
                StringBuilder sb = new();
                foreach (var replacement in replacements.Where(x => !x.IsHighlighted))
                {
                    sb.AppendLine($"• Zamiennik \"{replacement.ReplacementName}\" nie jest ustawiony wśród elementów ");
                }
                errors = sb.ToString();
            }

            return errors;
        }

        private void SetSaveButton()
        {
            // Reset first because the checks below append to it.
            ValidationErrors = string.Empty;

            ///jeśli szablon nie ma elementów do walidacji replacements poja wizualnie jako nieaktywne i umożliwia zapisanie projektu
            if (ContentReplacements?.Any() == true)
            {
                // CheckReplacement also refreshes the highlight flags, which is why it runs before
                // the element checks.
                ValidationErrors += CheckReplacement();
            }

            // A null or empty element list always adds the no-elements message, so a project
            // without elements can never be saved.
            if (TemplateElements?.Any() == true)
            {
                // The validator's text is appended unchanged, and any non-empty result blocks
                // saving.
                ValidationErrors += Validator.Validate(TemplateElements);

            }
            else
            {
                ValidationErrors += "• Projekt nie posiada żadnych elementów";
            }

            ///pokaż przycisk zapisu
            CanSaveTemplate = string.IsNullOrEmpty(ValidationErrors);

            ///pokaż tylko jeśli projekt zawiera błąd, po w przeciwnym razie ukrój zawartość
            ShowWarning = !CanSaveTemplate;
        }

        private void ActivateVisibilityTab()
        {
        }

        /// <summary>
        /// Replacements are reassigned only when a template type is set. Validation runs either
        /// way, so the save state matches the current replacements.
        /// </summary>
        private void ReplacementSourceChange()
        {
            if (!string.IsNullOrEmpty(TemplateType))
            {
                ContentReplacementsHelper.AssignReplacements(this);
            }

            SetSaveButton();
        }
    }
}
