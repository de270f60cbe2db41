/*
 * Quartz job that uploads the contents of one file. Execute reads the API client, the notification
 * helper, the file path, the lock object, the token and the target URI from the job data map. It
 * gets the file's bytes by passing the lock object to GetBinaryContent and sends them
 * Base64-encoded through ZapisPliku. The returned HTTP status sets the log text and the
 * notification icon shown to the user. Any exception also notifies the user and is rethrown
 * wrapped in ExecuteZapisPlikuException.
 */
using OBDEREX.Desk.Common.Providers;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.ComInterfaces;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Extensions;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Resources;
using OBDEREX.Desk.Modules.BrivoTecModule.Logic.CustomExceptions;
using Quartz;
using Quartz.Util;
using BRIVOTEC.Desktop.Common;
using ILogger = Serilog.ILogger;


namespace OBDEREX.Desk.Modules.BrivoTecModule.Logic.SystemWatcher.Jobs;

public class FileUpdateJob : IJob
{
    /// <summary>
    /// These properties are filled from the job data map on each Execute call and are read only
    /// within that call.
    /// </summary>
    IIceApiIntegration Api { get; set; }
    ICommonMethods Methods { get; set; }
    string FileName { get; set; }
    FileInfo FileInfo { get; set; }
    object Locker { get; set; }
    string Token { get; set; }
    string Uri { get; set; }

    /// <summary>
    /// Passed as the operation type with every user notification this job sends.
    /// </summary>
    readonly TypOperacji edycja = TypOperacji.Biezace;


    static readonly ILogger _logger = LoggerProvider.Instance.ForContext(typeof(FileUpdateJob));

    public async Task Execute(IJobExecutionContext context)
    {
        if (context is null)
            throw new ArgumentNullException(nameof(context));

        var ctxData = context.JobDetail?.JobDataMap;

        // Api, Methods and FileName are required; a missing entry, or one whose type does not
        // match, throws JobDataMapNotFoundException naming that field.
        Api = ctxData?.Get(DaneAplikacji.JOB_DATA_API) as IIceApiIntegration ?? throw new JobDataMapNotFoundException("Api");
        Methods = ctxData?.Get(DaneAplikacji.JOB_DATA_METHODS) as ICommonMethods
                  ?? throw new JobDataMapNotFoundException("Methods");
        FileName = ctxData?.GetString(DaneAplikacji.JOB_DATA_FILEINFO) ?? throw new JobDataMapNotFoundException("FileName");
        FileInfo = new FileInfo(FileName);
        // Locker may be null and is passed on as it is; a missing token becomes an empty string.
        Locker = ctxData?.Get(DaneAplikacji.JOB_DATA_LOCKER);
        Token = context.JobDetail?.JobDataMap.GetString(DaneAplikacji.JOB_DATA_TOKEN) ?? string.Empty;
        Uri = context.JobDetail.JobDataMap.GetString(DaneAplikacji.JOB_DATA_URI);

        // This is thrown before the try block, so a missing file sends no user notification and is
        // not wrapped.
        if (!FileInfo.Exists)
            throw new FileNotFoundException(FileName);

        string opisLogu = null;
        // Starts as the success icon; the error paths switch it to APP_ICON_X.
        string ikonaPowiadomienia = DaneAplikacji.APP_ICON_V;

        try
        {
            _logger.Information(OpisyLogow.FILE_UPDATE_JOB_INFO);

            var req = new ZapisPlikuRequest
            {
                File = Convert.ToBase64String(FileInfo.GetBinaryContent(Locker))
            };
            req.Token = Token;
            var wysyłka = await Api.ZapisPliku(req, Uri );

            // Only 200 OK counts as success; any other status, such as 500, is written into the
            // error text and shown with the error icon.
            if (wysyłka == System.Net.HttpStatusCode.OK)
            {
                opisLogu = string.Format(OpisyLogow.FILE_UPDATE_JOB_OK_K, FileName);
            }
            else
            {
                opisLogu = string.Format(OpisyLogow.FILE_UPDATE_JOB_BLAD_K, FileName, wysyłka);
                ikonaPowiadomienia = DaneAplikacji.APP_ICON_X;
            }

            _logger.Information(opisLogu);

            // If this notification throws, the catch below sends a second notification, this time
            // an error.
            await Methods.WyslijPowiadomienieUzytkownikowi(edycja, opisLogu, ikonaPowiadomienia);
        }
        catch (Exception e)
        {
            opisLogu = string.Format(OpisyLogow.FILE_UPDATE_JOB_BLAD_WYJATEK_K, FileName, e);
            ikonaPowiadomienia = DaneAplikacji.APP_ICON_X;

            await Methods.WyslijPowiadomienieUzytkownikowi(edycja, opisLogu, ikonaPowiadomienia);
            // The original exception is kept as the inner exception, so Quartz receives the
            // failure together with its cause.
            throw new ExecuteZapisPlikuException(opisLogu, e);
        }
    }
}
