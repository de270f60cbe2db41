/*
 * Drives a routed editor page for printer label templates. Each activation builds fresh preview,
 * code editor and tree view models and wires them together with reactive subscriptions. Template
 * types from the metatag database are combined with *.txt files in the configured template folder
 * to fill a ZPL branch and an EPL branch of the tree. Selecting a file node reads that file into
 * the editor, and each change to the editor's code is pushed into the preview. The subscriptions
 * are tied to the activation's disposables, so they end on deactivation.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using DynamicData.Binding;
using QUADARIO.CP.CodeEditor;
using QUADARIO.CP.PrinterPreview;
using QUADARIO.CP.TreeSelector;
using QUADARIO.CP.TreeSelector.Models;
using OBDEREX.Desk.Common.Providers;
using OBDEREX.Desk.Common.Settings;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.IO;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.Metatags;
using ReactiveUI;
using Splat;

namespace EdytorSzablonow.Views
{
    public class NewEdytorSzablonowViewModel : ReactiveObject, IActivatableViewModel,
        IRoutableViewModel
    {
        public string Nazwa
        {
            get => _nazwa;
            set => this.RaiseAndSetIfChanged(ref _nazwa, value);
        }

        /// <summary>
        /// Resolved lazily from the Splat locator on first access and then cached in _hostScreen.
        /// </summary>
        public IScreen HostScreen => _hostScreen ??= Locator.Current.GetService<IScreen>();
        public CodePreviewViewModel CodePreview
        {
            get => _codePreview;
            set =>  this.RaiseAndSetIfChanged(ref _codePreview, value);
        }
        public CodeEditorViewModel CodeEditor
        {
            get => _codeEditor;
            set => this.RaiseAndSetIfChanged(ref _codeEditor, value);
        }
        public StructuredTreeViewModel Tree
        {
            get => _tree;
            set => this.RaiseAndSetIfChanged(ref _tree, value);
        }

        /// <summary>
        /// Built in HandleActivation, so it is null until the view model has been activated.
        /// </summary>
        public ReactiveCommand<Unit, Unit> TreeOpenCloseButton { set; get; }

        public bool TreeIsOpen
        {
            get => _treeIsOpen;
            set => this.RaiseAndSetIfChanged(ref _treeIsOpen, value);
        }

        public string TreeOpenCloseButtonContent
        {
            get => _treeOpenCloseButtonContent;
            set => this.RaiseAndSetIfChanged(ref _treeOpenCloseButtonContent, value);
        }

        private string _nazwa;
        private IScreen _hostScreen;
        private CodePreviewViewModel _codePreview;
        private CodeEditorViewModel _codeEditor;
        private StructuredTreeViewModel _tree;
        /// <summary>
        /// Starts as "&gt;" to match TreeIsOpen's initial false, and the toggle command keeps the
        /// two in step.
        /// </summary>
        private string _treeOpenCloseButtonContent = ">";
        private bool _treeIsOpen;
        private IMetaTagDataBase _database;
        /// <summary>
        /// Resolved lazily like HostScreen. It is first touched inside the tree-loading pipeline,
        /// not in the constructor.
        /// </summary>
        private IMetaTagDataBase Database => _database ??= Locator.Current.GetService<IMetaTagDataBase>();

        /// <summary>
        /// Segment reported to the ReactiveUI router for this page.
        /// </summary>
        public string UrlPathSegment { get; } = "NewEdytorSzablonow";

        public ViewModelActivator Activator { get; }

        public NewEdytorSzablonowViewModel()
        {
            Activator = new ViewModelActivator();
            // HandleActivation runs on every activation, so the child view models and
            // subscriptions are rebuilt each time the page is shown again.
            this.WhenActivated(HandleActivation);
        }

        private void HandleActivation(CompositeDisposable disposables)
        {
            Nazwa = "Edytor szablonów";
            CodePreview = new CodePreviewViewModel();
            CodeEditor = new CodeEditorViewModel();
            Tree = new StructuredTreeViewModel();

            // ZPL label text, between ^XA and ^XZ, shown in the editor until a template file is
            // selected from the tree.
            CodeEditor.Code =
                "^XA\n@ZPLFont@\n^CI31\n^FWR,1\n^FO598,5\n^FD@NazwaPodmiotu[30][0][C]@\n^FS\n^FO598,6\n^FD@NazwaPodmiotu[30][0][C]@\n^FS\n^FO576,5\n^FD@NazwaPodmiotu[30][1][C]@\n^FS\n^FO576,6\n^FD@NazwaPodmiotu[30][1][C]@\n^FS\n^FO554,5\n^FD@NazwaPodmiotu[30][2][C]@\n^FS\n^FO554,6\n^FD@NazwaPodmiotu[30][2][C]@\n^FS\n^FO532,5\n^FD@AdresPodmiotu[30][0][C]@\n^FS\n^FO510,5\n^FD@AdresPodmiotu[30][1][C]@\n^FS\n^FO488,5\n^FD@KomorkaOrganizacyjna[E][0]@\n^FS\n^FO488,6\n^FD@KomorkaOrganizacyjna[E][0]@\n^FS\n^FO466,5\n^FD@KomorkaOrganizacyjna[E][1]@\n^FS\n^FO466,6\n^FD@KomorkaOrganizacyjna[E][1]@\n^FS\n^FO444,20\n^GB25,360,1\n^FS\n^FO438,140\n^FD@Rocznik@\n^FS\n^FO438,141\n^FD@Rocznik@\n^FS\n^FO414,5\n^FDLiczba dokumentów: @LiczbaDokumentow@\n^FS\n^FO394,5\n^FD@NazwaSkladu[30][0][C]@\n^FS\n^FO372,5\n^FD@NazwaLokalizacjiSkladu[30][0][C]@\n^FS\n^FO350,5\n^FD@Znak[30][0][C]@\n^FS\n^FO350,6\n^FD@Znak[30][0][C]@\n^FS\n^FO328,5\n^FD@ZnakDokumentPoczatkowy[30][0][C]@\n^FS\n^FO328,6\n^FD@ZnakDokumentPoczatkowy[30][0][C]@\n^FS\n^FO306,5\n^FD@ZnakDokumentKoncowy[30][0][C]@\n^FS\n^FO306,6\n^FD@ZnakDokumentKoncowy[30][0][C]@\n^FS\n^FO284,100\n^FDData rejestracji:\n^FS\n^FO262,5\n^FD@DataRejestracji[30][0][C]@\n^FS\n^FO240,70\n^FDPracownik rejestracji:\n^FS\n^FO218,5\n^FD@PracownikRejestracji[30][0][C]@\n^FS\n^FO196,130\n^FDData wydruku:\n^FS\n^FO174,5\n^FD@DataWydruku[30][0][C]@\n^FS\n^FO152,90\n^FDPracownik wydruku:\n^FS\n^FO130,5\n^FD@PracownikWydruku[30][0][C]@\n^FS\n^FO108,0\n^GB1,400,1\n^FS\n^FO105,5\n^BCB,40,N,N,N,N\n^FD@Znak@\n^FS\n^FO63,5\n^FD@Znak[30][0][C]@\n^FS\n^XZ";

            // Observes the nested CodeEditor.Code path, so both manual edits and files loaded from
            // the tree reach the preview.
            this.WhenPropertyChanged(x => x.CodeEditor.Code).Subscribe(x =>
            {
                CodePreview.ZplCode = x.Value;
            }).DisposeWith(disposables);

            TreeOpenCloseButton = ReactiveCommand.Create(() =>
            {
                // Flips the flag and picks the arrow glyph from the new state: open shows "<" and
                // closed shows ">".
                TreeIsOpen = !TreeIsOpen;
                TreeOpenCloseButtonContent = TreeIsOpen ? "<" : ">";
            });

            // Loads the tree only while its Nodes collection is empty. WhenAnyValue reacts to the
            // Nodes property itself, not to items added to it, so the AddRange below does not
            // re-trigger this chain. CreateNodes runs before ObserveOn, so the disk work happens
            // where the database task completes, and only AddRange is moved to the UI thread.
            this.WhenAnyValue(x => x.Tree.Nodes)
                .Where(x => !x.Any())
                .Select(x => Database.GetTemplateTypes().ToObservable())
                .Concat()
                .Select(CreateNodes)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(x => { Tree.Nodes.AddRange(x); })
                .DisposeWith(disposables);

            // Root and template-type nodes are dropped here. Roots have no Key, and type nodes
            // carry a template key instead of an existing file path. Concat delivers reads in
            // selection order, so if two files are picked quickly, the editor ends on the one
            // chosen last.
            this.WhenAnyValue(x => x.Tree.SelectedNode)
                .Where(x => x != null && x.Key != null && File.Exists(x.Key))
                .Select(x => File.ReadAllTextAsync(x.Key).ToObservable())
                .Concat()
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(x => { CodeEditor.Code = x; })
                .DisposeWith(disposables);
        }

        /// <summary>
        /// Builds two roots, "ZPL [ZPL]" and "EPL [EPL]". Each root has one non-selectable child
        /// per template type, and under each type are selectable leaves whose Key is a template
        /// file's full path.
        /// </summary>
        private List<ReactiveNode> CreateNodes(Dictionary<string, ITemplateTypeObject> templateTypeObjects)
        {
            // Falls back to the default template folder when the setting is missing or points to a
            // folder that no longer exists. If saving that fallback fails, the default folder is still used.
            if (!SettingsContainer.Instance.GetSetting(SettingsKeys.Szablon_PATH_LOCAL, out string katalogSzablonow) ||
                !Directory.Exists(katalogSzablonow))
            {
                katalogSzablonow = PathsProvider.Instance.PathToSzablony();
                SettingsContainer.Instance.AddOrUpdateSetting(SettingsKeys.Szablon_PATH_LOCAL, katalogSzablonow);
            }

            var lista = new List<ReactiveNode>();

            // Reached only with the fallback folder, since a configured folder is used only when
            // it already exists.
            if (!Directory.Exists(katalogSzablonow))
            {
                Directory.CreateDirectory(katalogSzablonow);
            }

            var szablony = Directory.GetFiles(katalogSzablonow, "*.txt").ToList();
            // An empty folder is seeded from ExampleTemplates, a relative path resolved against
            // the process's current directory, and is then rescanned. The copies cannot collide,
            // because the target holds no .txt file yet.
            if (szablony.Count == 0)
            {
                Directory.GetFiles("ExampleTemplates", "*.txt").ToList()
                    .ForEach(x => File.Copy(x, PathsProvider.PathCombine(katalogSzablonow, Path.GetFileName(x))));

                szablony = Directory.GetFiles(katalogSzablonow, "*.txt").ToList();
            }

            var szablonyInfos = szablony.Select(x => new FileInfo(x)).ToList();
            // Only names starting with "ZPL@" or "EPL@" are listed, and any other .txt files in
            // the folder are ignored.
            var szablonyZpl = szablonyInfos.Where(x => x.Name.StartsWith("ZPL@")).ToList();
            var szablonyEpl = szablonyInfos.Where(x => x.Name.StartsWith("EPL@")).ToList();

            var nodeRootZPL = new ReactiveNode() { DisplayName = "ZPL [ZPL]", IsSelectable = false };
            var nodeRootEPL = new ReactiveNode() { DisplayName = "EPL [EPL]", IsSelectable = false };

            lista.Add(nodeRootZPL);
            lista.Add(nodeRootEPL);

            // Type nodes follow the dictionary's enumeration order and are added even when no file
            // matches them.
            foreach (var templateTypeObject in templateTypeObjects)
            {
                var nodeZPL = new ReactiveNode()
                {
                    DisplayName = templateTypeObject.Value.Name + " [" + templateTypeObject.Key + "]",
                    IsSelectable = false,
                    Key = templateTypeObject.Key
                };

                var nodeEPL = new ReactiveNode()
                {
                    DisplayName = templateTypeObject.Value.Name + " [" + templateTypeObject.Key + "]",
                    IsSelectable = false,
                    Key = templateTypeObject.Key
                };

                nodeRootZPL.Children.Add(nodeZPL);
                //Dodaj istniejące pliki
                var szablonyZplforType = szablonyZpl.Where(x => x.Name.StartsWith("ZPL@" + templateTypeObject.Key + "@"))
                    .ToList();
                if (szablonyZplforType.Any())
                {
                    foreach (var f in szablonyZplforType)
                    {
                        var nodeSzablon = new ReactiveNode()
                        {
                            DisplayName = Path.GetFileNameWithoutExtension(f.FullName), IsSelectable = true,Key = f.FullName
                        };
                        nodeZPL.Children.Add(nodeSzablon);
                    }
                }

                // Uses the same matching as the ZPL branch, against the EPL files and the
                // "EPL@<key>@" prefix.
                nodeRootEPL.Children.Add(nodeEPL);
                //Dodaj istniejące pliki
                var szablonyEplforType = szablonyEpl.Where(x => x.Name.StartsWith("EPL@" + templateTypeObject.Key + "@"))
                    .ToList();
                if (szablonyEplforType.Any())
                {
                    foreach (var f in szablonyEplforType)
                    {
                        var nodeSzablon = new ReactiveNode()
                            { DisplayName = Path.GetFileNameWithoutExtension(f.FullName), IsSelectable = true ,Key = f.FullName};
                        nodeEPL.Children.Add(nodeSzablon);
                    }
                }
            }


            // Both roots are returned even when there are no template types, and in that case they
            // have no children.
            return lista;
        }
    }
}
