/*
 * Hosts an AvaloniaEdit text editor with TextMate highlighting and links it to a ReactiveUI view
 * model. The constructor sets up the grammar registry, loads the C# grammar and binds theme
 * changes. Each caret move copies the document text and the caret line's text into the view model.
 * On activation, typing events become view-model command calls. Interactions also let the view
 * model check, create, fill, show and insert from one completion window kept in a field. Most of
 * those window steps are posted to the UI thread, so their effects come after the interaction
 * returns.
 */
using System;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;
using AvaloniaEdit;
using ReactiveUI;
using AvaloniaEdit.CodeCompletion;
using AvaloniaEdit.Highlighting;
using AvaloniaEdit.TextMate;
using Avalonia.Controls;
using ReactiveUI.Avalonia;
using Avalonia.Threading;
using Avalonia.Input;
using Avalonia.Media;
using TextMateSharp.Grammars;

namespace QUADARIO.CP.CodeEditor
{
    public partial class CodeEditor : ReactiveUserControl<CodeEditorViewModel>
    {
        /// <summary>
        /// Holds at most one completion window. It is created only while this is null, and it goes
        /// back to null when the window closes.
        /// </summary>
        private AvaloniaEdit.CodeCompletion.CompletionWindow? _completionWindow;
        private TextMate.Installation? TextMateInstallation { get; set; }
        
        public CodeEditor()
        {
            InitializeComponent();
            // Gives the designer a view model so the bindings have a source at design time.
            if (Design.IsDesignMode)
                ViewModel = new CodeEditorViewModel();
            RegistryMainOptions = new GramarRegistryProvider(new RegistryOptions(ThemeName.Dark));

            TextMateInstallation = TextEditor.InstallTextMate(RegistryMainOptions);

            // Resolves the ".cs" extension to a language id, then to its grammar scope.
            TextMateInstallation.SetGrammar(
                RegistryMainOptions.GetScopeByLanguageId(RegistryMainOptions.GetLanguageByExtension(".cs").Id));
            TextEditor.Encoding = System.Text.Encoding.UTF8;
            TextEditor.Options.ShowBoxForControlCharacters = true;
            TextEditor.TextArea.Caret.PositionChanged += CaretOnPositionChanged;
            
            // Bound in the constructor rather than on activation, so it is not disposed with the
            // activation bindings. The output is set before the posted theme load has run.
            this.BindInteraction(ViewModel, x => x.ChangeTheme, async (context) =>
            {
                Dispatcher.UIThread.Post(() =>
                {
                    TextMateInstallation?.SetTheme(RegistryMainOptions?.LoadTheme(context.Input));
                }, DispatcherPriority.Background);
                context.SetOutput($"Theme changed {context.Input}");
                await Task.CompletedTask;
            });

            this.WhenActivated(HandleActivation);
        }

        private void CaretOnPositionChanged(object? sender, EventArgs e)
        {
            // Assigns only on a real difference, which avoids change notifications when the
            // two-way Code binding already matches.
            if (ViewModel!.Code != TextEditor.TextArea.Document.Text)
                ViewModel.Code = TextEditor.TextArea.Document.Text;

            if (TextEditor.SyntaxHighlighting != null)
            {
                var highligter = new DocumentHighlighter(TextEditor.TextArea.Document,
                    TextEditor.SyntaxHighlighting);
                // Highlights only the caret's line, using a highlighter built fresh on each caret
                // move.
                highligter.HighlightLine(TextEditor.TextArea.Caret.Line);
            }

            if (sender is AvaloniaEdit.Editing.Caret caret)
                ViewModel.Line = TextEditor.TextArea.Document.Text
                    .Substring(TextEditor.TextArea.Document.GetLineByNumber(caret.Line).Offset, 
                        TextEditor.TextArea.Document.GetLineByNumber(caret.Line).Length);
        }

        public GramarRegistryProvider RegistryMainOptions { get; set; }
        private void HandleActivation(System.Reactive.Disposables.CompositeDisposable disposables)
        {

            // Turns the (sender, e) event into a tuple, so the TextEntered command receives both.
            // The handler is attached on activation and detached when the disposables are
            // released.
            Observable.FromEvent<EventHandler<TextInputEventArgs>, Tuple<object?, TextInputEventArgs>>(handler => 
                (sender, e) => handler(Tuple.Create(sender, e)), 
                handler => TextEditor.TextArea.TextEntered += handler, 
                handler => TextEditor.TextArea.TextEntered -= handler)
                .InvokeCommand(this, x => x.ViewModel!.TextEntered)
                .DisposeWith(disposables);
            Observable.FromEvent<EventHandler<TextInputEventArgs>, Tuple<object?, TextInputEventArgs>>(handler => 
                (sender, e) => handler(Tuple.Create(sender, e)), 
                handler => TextEditor.TextArea.TextEntering += handler, 
                handler => TextEditor.TextArea.TextEntering -= handler)
                .InvokeCommand(this, x => x.ViewModel!.TextEntering)
                .DisposeWith(disposables);
            
            // Answers at once from the field, so a creation that was posted but has not yet run
            // still reports false.
            this.BindInteraction(ViewModel, x => x.CompletionWindowExists, async (context) =>
            {
                context.SetOutput(_completionWindow != null);
                await Task.CompletedTask;
            });
            
            this.BindInteraction(ViewModel, x => x.CreateCompletionWindow, async (context) =>
            {
                // Creation is deferred to Render priority, so the window does not exist yet when
                // the output is set.
                Dispatcher.UIThread.Post(() =>
                {
                    if (_completionWindow == null)
                    {
                        _completionWindow = new AvaloniaEdit.CodeCompletion.CompletionWindow(TextEditor.TextArea);
                    }
                }, DispatcherPriority.Render);

                context.SetOutput(Unit.Default);
                await Task.CompletedTask;
            });

            this.BindInteraction(ViewModel, x => x.CompletionWindowInitJalizeWithCompletionData, async (context) =>
            {
                Dispatcher.UIThread.Post(() =>
                {
                    // Replaces the list contents rather than appending. If no window exists,
                    // nothing is changed.
                    _completionWindow?.CompletionList?.CompletionData.Clear();
                    foreach (var completionData in context.Input)
                    {
                        _completionWindow?.CompletionList?.CompletionData.Add(completionData);
                    }
                }, DispatcherPriority.Render);
                
                context.SetOutput(Unit.Default);
                await Task.CompletedTask;
            });
            
            this.BindInteraction(ViewModel, x => x.ShowCompletionWindow, async (context) =>
            {
                Dispatcher.UIThread.Post(() =>
                {
                    // Posted at Background priority, which runs after work already queued at
                    // Render, such as a pending create or fill.
                    _completionWindow?.Show();
                    if (_completionWindow != null)
                    {
                        // Each show attaches another Closed handler. Clearing the field lets the
                        // next create build a fresh window.
                        _completionWindow.Closed += (e, x) => _completionWindow  = null;
                    }
                }, DispatcherPriority.Background);
                context.SetOutput(Unit.Default);
                await Task.CompletedTask;
            });

            this.BindInteraction(ViewModel, x => x.CompletionWindowRequestInsertion, async (context) =>
            {
                // Runs directly on the calling thread and is not posted to the dispatcher.
                _completionWindow?.CompletionList.RequestInsertion(context.Input);
                context.SetOutput(Unit.Default);
                await Task.CompletedTask;
            });

            this.Bind(ViewModel, x => x.Code, x => x.TextEditor.Text).DisposeWith(disposables);
            // The editor becomes read-only whenever Active is false.
            this.OneWayBind(ViewModel, x => x.Active, x => x.TextEditor.IsReadOnly, active => !active).DisposeWith(disposables);
            this.OneWayBind(ViewModel, x => x.ListOfThems, x => x.ListOfThemes.ItemsSource).DisposeWith(disposables);
            this.Bind(ViewModel, x => x.SelectedTheme, x => x.ListOfThemes.SelectedItem).DisposeWith(disposables);
            this.Bind(ViewModel, x => x.LanguageType, x => x.LanguageType.Text).DisposeWith(disposables);
        }
    }
}
