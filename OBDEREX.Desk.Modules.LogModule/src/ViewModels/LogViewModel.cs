/*
 * A view model that shows one page of log messages at a time, read from a log repository and
 * filtered by system type and search phrase. It also exports the shown page to an Excel file and
 * opens it, opens a log-packing window, and builds a mail link page that lists the log text files.
 * Export and zip commands and the paginator are set up before activation. Activation resets the
 * paging and wires the filters to a throttled query whose results replace `Source`, which is
 * mirrored into `Logs`. Deactivation clears that state again.
 */
using Avalonia.Threading;

using DynamicData;
using DynamicData.Binding;

using ICSharpCode.SharpZipLib.Zip;

using OBDEREX.Desk.Common.Providers;
using OBDEREX.Desk.Common.Settings;
using OBDEREX.Desk.Models.Enums;
using OBDEREX.Desk.Models.Reactive;
using OBDEREX.Desk.Modules.LogModule.Views;
using OBDEREX.Desk.Modules.Persistence.Common;

using QUADARIO.Module.Common;
using QUADARIO.Module.Common.Base;
using QUADARIO.Module.Common.Extensions;
using QUADARIO.Module.Common.Helpers;
using QUADARIO.Module.Common.Interfaces;
using QUADARIO.Module.Common.Models;
using QUADARIO.Module.Common.Statics;

using ReactiveUI;

using Splat;

using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Text;

namespace OBDEREX.Desk.Modules.LogModule.ViewModels
{
  public class LogViewModel : ActivatableAndRoutableViewModelBase<LogViewModel>
  {
    /// <summary>
    /// Read-only view bound from `Source` during activation; it is null before the first activation
    /// and after deactivation.
    /// </summary>
    private ReadOnlyObservableCollection<LogMessage>? _logs;
    private bool _searchBrivoTec;
    private bool _searchEzdGarvatra;
    /// <summary>
    /// Starts true, so the first query after activation covers every system type.
    /// </summary>
    private bool _searchAll = true;
    private PaginatorModel? _paginator;
    private string? _searchFraze;

    public ReactiveCommand<Unit, Unit>? Load { get; set; }

    /// <summary>
    /// The null-forgiving operator hides that this returns null outside activation, so callers such
    /// as the Excel export rely on the view being active.
    /// </summary>
    public ReadOnlyObservableCollection<LogMessage> Logs => _logs!;
    public bool SearchBrivoTec
    {
      get => _searchBrivoTec;
      set => this.RaiseAndSetIfChanged(ref _searchBrivoTec, value);
    }
    public bool SearchEzdGarvatra
    {
      get => _searchEzdGarvatra;
      set => this.RaiseAndSetIfChanged(ref _searchEzdGarvatra, value);
    }

    public bool SearchAll
    {
      get => _searchAll;
      set => this.RaiseAndSetIfChanged(ref _searchAll, value);
    }
    public string? SearchFraze
    {
      get => _searchFraze;
      set => this.RaiseAndSetIfChanged(ref _searchFraze, value);
    }

    public ReactiveCommand<Unit, Unit> ZipCommand { get; set; }
    public ReactiveCommand<Unit, Unit> EksportujCommand { get; set; }
    /// <summary>
    /// Mutable backing list that both the throttled pipeline and `GetLogs` replace wholesale, by
    /// clearing it and then adding the new page.
    /// </summary>
    public ObservableCollectionExtended<LogMessage> Source { get; } = new ObservableCollectionExtended<LogMessage>();
    public ReactiveCommand<Unit, Unit>? Wyslij { get; set; }
    public PaginatorModel? Paginator { get => _paginator; set => this.RaiseAndSetIfChanged(ref _paginator, value); }

    protected override void HandleDeactivation()
    {
      base.HandleDeactivation();
      // Clearing the state here means every activation starts with an empty list and no phrase;
      // the paginator stays (it is fetched once, before activation) and is reset on activation.
      Source.Clear();
      _logs = null;
      SearchFraze = null;
    }
    protected override void HandleBeforeActivatedCommon()
    {
      EksportujCommand = ReactiveCommand.CreateFromTask(GenerateAndOpenExcel);
      ZipCommand = ReactiveCommand.CreateFromTask(ShowPackLogsWindow);
      // Throws if no `PaginatorModel` is registered with the service locator, which stops the rest
      // of the pre-activation setup.
      Paginator = Locator.Current.GetService<PaginatorModel>() ?? throw new Exception("No PaginatorViewMod");
    }

    protected override void HandleActivation(CompositeDisposable disposables)
    {
      ZipCommand.ThrownExceptions.Subscribe(x =>
      {
        Logger.Error(x, "ZipCommand");
        MessageClient?.SendError("Błąd podczas generowania zipa z logami", x.Message);
      }).DisposeWith(disposables);
      // Each activation starts on a reset paginator with 20 items per page.
      Paginator?.Reset();
      Paginator!.PageSize = 20;
      Load = ReactiveCommand.CreateFromTask(GetLogs).DisposeWith(disposables);

      // A string published on the message bus under the contract "filter.view" becomes the search
      // phrase, and through the pipeline below it starts a new search.
      MessageBus.Current.Listen<string>("filter.view").BindTo(this, x => x.SearchFraze).DisposeWith(disposables);

      Load.ThrownExceptions.Subscribe(e =>
      {
        Logger.Error(e, "Load files");
        MessageClient?.SendError("Błąd podczas wczytywania logów", e.Message);
      }).DisposeWith(disposables);

      // Any change to a filter flag, the page, the page size or the phrase restarts a 100 ms timer
      // on the task pool, so only the last value after a quiet 100 ms runs a search. `Concat` runs
      // the searches one after another in arrival order, and results are applied on the UI thread.
      this.WhenAnyValue(x => x.SearchAll, x => x.SearchEzdGarvatra, x => x.SearchBrivoTec, x => x.Paginator.Page, x => x.Paginator.PageSize, x => x.SearchFraze)
      .Throttle(TimeSpan.FromMilliseconds(100), RxApp.TaskpoolScheduler)
      .Select<(bool, bool, bool, int, int, string), IObservable<List<LogMessage>>>(x =>
      {
        // The first true flag wins, in the order All, EzdGarvatra, BrivoTec; with no flag set every system
        // type is searched.
        return x switch
        {
          (true, _, _, _, _, _) => FilterSearch(EzdSystemType.All, x.Item6).ToObservable(),
          (_, true, _, _, _, _) => FilterSearch(EzdSystemType.EzdGarvatra, x.Item6).ToObservable(),
          (_, _, true, _, _, _) => FilterSearch(EzdSystemType.BrivoTecFm, x.Item6).ToObservable(),
          _ => FilterSearch(EzdSystemType.All, x.Item6).ToObservable(),
        };
      })
      .Concat().ObserveOn(RxApp.MainThreadScheduler).Subscribe(x =>
      {
        Source.Clear();
        Source.AddRange(x);
      }).DisposeWith(disposables);
      // Mirrors every change of `Source` into `_logs`, which is what `Logs` exposes.
      Source.ToObservableChangeSet().Bind(out _logs).Subscribe().DisposeWith(disposables);

      // Collects every .txt file in the application's log folder and passes their full paths to
      // the mail page.
      Wyslij = ReactiveCommand.Create(() =>
      {
        var recipient = "logs@support.example";
        var subject = $"Logi z aplikacji obderex desk {ObderexDeskVersion.Version} {DateTime.Now}";
        var body = $"Logi z aplikacji obderex desk {ObderexDeskVersion.Version}";
        var pathsOfAtachments = new List<string>();
        Directory.GetFiles(PathsProvider.Instance.AppConfigurationLogs(), "*.txt").ToList().ForEach(x =>
        {
          pathsOfAtachments.Add(x);
        });

        SendEmail(recipient, subject, body, pathsOfAtachments.ToArray());
      }).DisposeWith(disposables);
      Wyslij.ThrownExceptions.Subscribe(x =>
      {
        Logger.Error(x, "Wyslij");
        MessageClient?.SendError("Błąd podczas wysyłania logów", x.Message);
      }).DisposeWith(disposables);

      // Ties the disposal of `Load` to the activation's disposables.
      Disposable.Create(() =>
      {
        Load.DisposeWith(disposables);
      }).DisposeWith(disposables);
    }

    /// <summary>
    /// Returns one page of messages for the given system type and phrase. The page and page size
    /// are read from `Paginator` when the query runs, not taken from the values that triggered it.
    /// Any failure is logged and reported, and the method then returns an empty list.
    /// </summary>
    private async Task<List<LogMessage>> FilterSearch(EzdSystemType systemType, string fraza = "")
    {
      var messages = new List<LogMessage>();
      try
      {
        // The repository is resolved for each search and disposed after both the page query and
        // the count query.
        using (var repository = Locator.Current.GetService<ILogRepository>())
        {
          if (systemType == EzdSystemType.All)
          {
            var result = await repository?.GetLogs(Paginator!.Page, Paginator!.PageSize, fraza);
            messages = result ?? new List<LogMessage>();
          }
          else
          {
            var result = await repository?.GetLogs(systemType, Paginator!.Page, Paginator!.PageSize, fraza);
            messages = result ?? new List<LogMessage>();
          }

          // The total is counted with the same system type and phrase as the page.
          if (Paginator != null) Paginator!.TotalItems = await repository.CountAsync(systemType, fraza);
        }
      }
      catch (Exception e)
      {
        Logger.Error(e, "Filter search {SystemType}", systemType);
        if (MessageClient != null)
        {
          await MessageClient!.SendErrorAsync(e, "Błąd podczas filtrowania logów");
        }
      }
      return messages;
    }



    /// <summary>
    /// Opens the packing window, not modal and on top, with this view model as its data context; it
    /// returns as soon as the window is shown.
    /// </summary>
    private async Task ShowPackLogsWindow(CancellationToken token)
    {
      var packLogs = new PackLogs();
      packLogs.DataContext = this;
      packLogs.Topmost = true;
      packLogs.Show();
    }

    /// <summary>
    /// Exports the messages currently in `Logs` to a new .xlsx file in the application
    /// configuration folder, then opens that file. Errors are logged and reported to the user.
    /// </summary>
    private async Task GenerateAndOpenExcel()
    {
      try
      {
        var excelWorker = Locator.Current.GetService<IExcel>();
        await Task.Run(async () =>
        {
          // The first five characters of a new GUID keep file names distinct when several exports
          // happen on the same day.
          var hash5 = Guid.NewGuid().ToString().AsSpan(0, 5).ToString();
          // Dots and slashes in the short date are replaced with underscores, so a date shown as
          // 01.02.2024 (or 02/01/2024) gives a name like 01_02_2024ab12c.xlsx.
          var path = PathsProvider.PathCombine(PathsProvider.Instance.AppConfigurationPath(), $"{DateTime.Now.ToShortDateString().Replace(".", "_").Replace("/", "_")}{hash5}.xlsx");

          // Only the page currently shown is exported, since `Logs` holds just that page.
          await excelWorker.Generuj(Logs.ToList().Select(x => new LogExporterModel(x)).ToList() ?? [], DocumentCreateType.XSSFExcel2007,
          path);
          StartProcess(path);
        });
      }
      catch (Exception e)
      {
        Logger.Error(e, "GenerateAndOpenExcel");
        await MessageClient?.SendErrorAsync("Błąd podczas generowania pliku excel");
      }
    }

    /// <summary>
    /// Opens a file through the shell and returns the started process. It returns null if the file
    /// is missing, if the start reports false, or if an exception is thrown; the exception case is
    /// only logged, with no message shown to the user.
    /// </summary>
    private Process? StartProcess(string fileName, params string[] arguments)
    {
      try
      {
        var fileInfo = new FileInfo(fileName);
        if (!fileInfo.Exists)
        {
          Logger.Error("File {fileName} not exists", fileName);
          MessageClient?.SendError($"Plik eksportu nie istnieje {fileName}");
          return null;
        }
        else
        {
          Logger.Debug("Start Process {fileName} {arguments}", fileName, arguments);
          var process = new Process();

          // The file name is relative to `WorkingDirectory`, and shell execution lets the
          // operating system open it with its associated application.
          process.StartInfo = new ProcessStartInfo(fileInfo.Name, string.Join(" ", arguments))
          {
            WorkingDirectory = fileInfo.DirectoryName,
            UseShellExecute = true
          };
          if (process.Start())
          {
            return process;
          }
          else
          {
            Logger.Error("Process {fileName} not started", fileName);
            MessageClient?.SendError($"Proces {fileName} nie został uruchomiony");

          }
        }
      }
      catch (Exception e)
      {
        Logger.Error(e, "Start Process {fileName} {arguments}", fileName, arguments);
      }

      return null;
    }

    /// <summary>
    /// Writes the mail link page to a temporary file ending in .html and opens it through the
    /// shell, normally in the default browser; the user then clicks the link to start their mail
    /// client.
    /// </summary>
    private static void SendEmail(string recipient, string subject, string body, params string[] attachments)
    {
      var tempFile = Path.GetTempFileName() + ".html";

      var htmlContent = GenerateEmailContent(recipient, subject, body, attachments);

      File.WriteAllText(tempFile, htmlContent, Encoding.UTF8);

      Process.Start(new ProcessStartInfo(tempFile) { UseShellExecute = true });
    }

    private static string GenerateEmailContent(string recipient, string subject, string body, string[] attachments)
    {

      // Each path is appended to the body text. For example, body "X" with files a.txt and b.txt
      // becomes "X&attachment=a.txt&attachment=b.txt", and this whole string is escaped as the
      // body parameter below.
      if (attachments != null && attachments.Length != 0)
      {
        foreach (var attachment in attachments)
        {
          body += "&attachment=" + attachment;
        }
      }

      var htmlContent = new StringBuilder();
      htmlContent.AppendLine("<html><body>");
      // Subject and body are escaped with `Uri.EscapeDataString`, so characters such as spaces and
      // ampersands are percent-encoded; the recipient is inserted as it is.
      htmlContent.AppendLine($"<a href='mailto:{recipient}?subject={Uri.EscapeDataString(subject)}&body={Uri.EscapeDataString(body)}'>Jeśli chcesz wysłac email naciśnij tu</a>");
      htmlContent.AppendLine("</body></html>");

      return htmlContent.ToString();
    }

    /// <summary>
    /// Backs the `Load` command with the same flag order as the throttled pipeline and treats a
    /// null phrase as empty. Its result also replaces the whole contents of `Source`.
    /// </summary>
    private async Task GetLogs()
    {
      var systemType = SearchAll ? EzdSystemType.All
        : SearchEzdGarvatra ? EzdSystemType.EzdGarvatra
        : SearchBrivoTec ? EzdSystemType.BrivoTecFm
        : EzdSystemType.All;
      var logs = await FilterSearch(systemType, SearchFraze ?? string.Empty);
      Source.Clear();
      Source.AddRange(logs);
    }
  }
}
