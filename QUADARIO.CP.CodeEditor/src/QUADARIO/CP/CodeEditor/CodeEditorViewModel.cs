/*
 * Runs a code editor for ZPL and EPL label code. On each typed text it detects the language from
 * the whole Code, rebuilds the completion list when the language flips, and asks the view to open
 * a completion window with matching entries. The view does the window work by handling the
 * Interaction properties. Commands and theme subscriptions exist only after activation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using AvaloniaEdit.CodeCompletion;
using DynamicData.Binding;
using QUADARIO.CP.Abstraction;
using QUADARIO.CP.CommonModels;
using QUADARIO.CP.CommonModels.LanguageModels;
using ReactiveUI;
using Splat;
using TextMateSharp.Grammars;

namespace QUADARIO.CP.CodeEditor
{
    public class CodeEditorViewModel : ReactiveObject, IActivatableViewModel
    {
        private string _code;
        private string _line;
        private ThemeName _selectedTheme = ThemeName.SolarizedDark;
        private string _languageType = string.Empty;
        private bool _isZpl;
        private bool _active = true;
        
        /// <summary>
        /// Starts true so the first typed text fills the list; it is set again when the detected
        /// language switches, and cleared once the list is rebuilt.
        /// </summary>
        private bool RefreshCompletionData { get; set; } = true;

        public CodeEditorViewModel()
        {
            // Every interaction is created before activation, so the view can register its
            // handlers as soon as it binds, before any command fires.
            Activator = new();
            ChangeTheme = new();
            CompletionWindowExists = new();
            CompletionWindowRequestInsertion = new();
            CreateCompletionWindow = new();
            ShowCompletionWindow = new();
            CompletionWindowInitJalizeWithCompletionData = new();
            ComplitionData = new();
            this.WhenActivated(HandleActivation);
        }

        /// <summary>
        /// Flips only when Code passes the start and end format check of the other language, so it
        /// toggles between ZPL and EPL.
        /// </summary>
        private bool IsZpl
        {
            get => _isZpl;
            set => this.RaiseAndSetIfChanged(ref _isZpl, value);
        }

        public string LanguageType
        {
            get => _languageType;
            set => this.RaiseAndSetIfChanged(ref _languageType, value);
        }

        private void HandleActivation(CompositeDisposable disposables)
        {
            ComplitionData ??= new();
            TextEntered = ReactiveCommand.CreateFromTask<Tuple<object, Avalonia.Input.TextInputEventArgs>>(
                async x =>
                {
                    var e = x.Item2;
                    // The parser is resolved from the Splat locator only when nothing was assigned
                    // to zplEplParser.
                    zplEplParser ??= Locator.Current.GetService<IZplEplParser>();
                    // Example: IsZpl is false and Code now passes the ZPL check, so IsZpl becomes
                    // true and the list is flagged for rebuild. Later ZPL keystrokes reach the
                    // else branch, which keeps the list and clears LanguageType.
                    if (zplEplParser.CheckIfZplCodeHaseValidStartAndEndFormat(Code) && IsZpl == false)
                    {
                        IsZpl = true;
                        RefreshCompletionData = true;
                        LanguageType = "ZPL";
                    }
                    else if (zplEplParser.CheckIfEPlCodeHaseValidStartAndEndFormat(Code) && IsZpl)
                    {
                        IsZpl = false;
                        RefreshCompletionData = true;
                        LanguageType = "EPL";
                    }
                    else
                    {
                        RefreshCompletionData = false;
                        LanguageType = string.Empty;
                    }
                    // The list is rebuilt when it is empty or a switch was flagged; the parser
                    // picks the command set from Code itself.
                    if (ComplitionData == null || !ComplitionData.Any() || RefreshCompletionData)
                    {
                        RefreshCompletionData = false;
                        ShortCommandsList list = zplEplParser.GetCommandsListOnDetectedLannguage(Code);
                        ComplitionData?.Clear();
                        // Each command becomes an entry whose description is the Polish text and
                        // the English text on separate lines.
                        ComplitionData.AddRange(list?.commands.Select(x => new LanguageCompletionData(x.command,
                            x.polish_description + Environment.NewLine + x.english_description)).ToList());
                    }

                    // Entries are matched by prefix against only the typed text; the window is
                    // then created, filled and shown in that order through the view's handlers.
                    if (ComplitionData.Any(x => x.Text.StartsWith(e.Text)))
                    {
                        await CreateCompletionWindow.Handle(Unit.Default);
                        var items = ComplitionData.Where(x => x.Text.StartsWith(e.Text)).ToList();
                        await CompletionWindowInitJalizeWithCompletionData.Handle(items);
                        await ShowCompletionWindow.Handle(Unit.Default);
                    }
                });
            // Runs before text is inserted: when a completion window exists and the input starts
            // with a character that is neither a letter nor a digit, such as a space, the view is
            // asked to handle insertion for that input.
            TextEntering = ReactiveCommand.CreateFromTask<Tuple<object, Avalonia.Input.TextInputEventArgs>>(
                async x =>
                {
                    var token = x.Item2;
                    var completionWindowExists = await CompletionWindowExists.Handle(Unit.Default).ObserveOn(RxApp.MainThreadScheduler);
                    if (token.Text.Length > 0 && completionWindowExists && !char.IsLetterOrDigit(token.Text[0]))
                    {
                        await CompletionWindowRequestInsertion.Handle(token).ObserveOn(RxApp.MainThreadScheduler);
                    }
                });
            // A new empty collection is created on each activation; WhenAnyValue emits it at once,
            // so the emptiness check passes and it is filled with every ThemeName value.
            ListOfThems = new ObservableCollectionExtended<ThemeName>();
            // Emits the current value on subscription as well, so the view also receives the
            // initial SolarizedDark theme.
            this.WhenAnyValue(x => x.SelectedTheme)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(async x => { await ChangeTheme.Handle(x).ObserveOn(RxApp.MainThreadScheduler); })
                .DisposeWith(disposables);
            this.WhenAnyValue(x => x.ListOfThems).Where(x => x.Any() == false)
                .SubscribeOn(RxApp.MainThreadScheduler)
                .Select(x =>
                {
                    return Enum.GetValues<ThemeName>();
                })
                .Subscribe(thems =>
                {
                    ListOfThems.AddRange(thems);
                }).DisposeWith(disposables);
        }

        public IZplEplParser zplEplParser { get; set; }

        public string Code
        {
            get => _code;
            set => this.RaiseAndSetIfChanged(ref _code, value);
        }

        public string Line
        {
            get => _line;
            set => this.RaiseAndSetIfChanged(ref _line, value);
        }

        public bool Active
        {
            get => _active;
            set => this.RaiseAndSetIfChanged(ref _active, value);
        }

        public ViewModelActivator Activator { get; }

        public ThemeName SelectedTheme
        {
            get => _selectedTheme;
            set => this.RaiseAndSetIfChanged(ref _selectedTheme, value);
        }

        public ObservableCollectionExtended<ThemeName> ListOfThems { get; set; }
        public ObservableCollectionExtended<ICompletionData> ComplitionData { get; set; }

        public Interaction<ThemeName, string> ChangeTheme { get; set; }

        public Interaction<Unit, bool> CompletionWindowExists { get; set; }

        public Interaction<EventArgs, Unit> CompletionWindowRequestInsertion { get; set; }

        public Interaction<Unit, Unit> CreateCompletionWindow { get; set; }

        public Interaction<Unit, Unit> ShowCompletionWindow { get; set; }

        public Interaction<IList<ICompletionData>, Unit> CompletionWindowInitJalizeWithCompletionData { get; set; }
        public ReactiveCommand<Tuple<object, Avalonia.Input.TextInputEventArgs>, Unit> TextEntered { get; set; }

        public ReactiveCommand<Tuple<object, Avalonia.Input.TextInputEventArgs>, Unit> TextEntering { get; set; }
    }
}
