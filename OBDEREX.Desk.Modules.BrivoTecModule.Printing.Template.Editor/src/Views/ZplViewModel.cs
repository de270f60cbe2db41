/*
 * Backs a ZPL label editor. Each change to ZplCode turns progress on at once, and after 1.5
 * seconds without further edits the text is rendered into ImageFromBinding. Rendering checks the
 * ^XA…^XZ wrapper and fills placeholder tags with sample values. It then either posts the text to
 * the Labelary web service or parses it with ZplAnalyzer and draws each label with
 * ZplElementDrawer, both built on one PrinterStorage. Local failures fall back to the web service,
 * and a static lock lets one render run at a time across all instances.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Net.Http;
using System.Reactive.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Avalonia.Media.Imaging;
using Avalonia.Platform;
using BinaryKits.Zpl.Viewer;
using BinaryKits.Zpl.Viewer.Models;
using DynamicData.Binding;
using QUADARIO.Module.Common.Models;
using OBDEREX.Desk.Common.Providers;
using OBDEREX.Desk.Common.Settings;
using ReactiveUI;
using Serilog;
using Splat;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.Views;

public class ZplViewModel : ReactiveObject
{
    /// <summary>
    /// The subscription below also emits the starting value, so this sample is rendered once the
    /// throttle window passes after construction.
    /// </summary>
    private string _zplCode = "^XA\n^FO100,100^BY3\n^BCN,72,Y,Y,Y,N\n^FD123456^FS\n^XZ";
    private int _progressValue;
    private bool _progressEnabled;
    private Bitmap _imageFromBinding;

    public int ProgressValue
    {
        get => _progressValue;
        set => this.RaiseAndSetIfChanged(ref _progressValue, value);
    }

    public bool ProgressEnabled
    {
        get => _progressEnabled;
        set => this.RaiseAndSetIfChanged(ref _progressEnabled, value);
    }

    /// <summary>
    /// GenrateZplCode may overwrite this from settings before each render, and its catch blocks
    /// change it too.
    /// </summary>
    public bool UseLabelaryClient { get; set; } = true;

    private HttpClient HttpClient { get; set; } = new HttpClient();

    public string ZplCode
    {
        get => _zplCode;
        set => this.RaiseAndSetIfChanged(ref _zplCode, value);
    }

    public Bitmap ImageFromBinding
    {
        get => _imageFromBinding;
        set => this.RaiseAndSetIfChanged(ref _imageFromBinding, value);
    }

    [field: AllowNull, MaybeNull]
    public IPrinterStorage PrinterStorage { get; set; } = null!;

    [field: AllowNull, MaybeNull]
    public ZplElementDrawer ZplElementDrawer
    {
        get;
        set;
    } = null!;

    [field: AllowNull, MaybeNull]
    public ZplAnalyzer ZplAnalyzer
    {
        get;
        set;
    } = null!;

    public ZplViewModel()
    {
        MessageClient = Splat.Locator.Current.GetService<IMessageGroupClient>();
        Logger = LoggerProvider.Instance.ForContext<ZplViewModel>();

        PrinterStorage = new PrinterStorage();
        ZplElementDrawer = new ZplElementDrawer(this.PrinterStorage);
        ZplAnalyzer = new ZplAnalyzer(this.PrinterStorage);

        // Do runs on every non-empty edit so progress shows immediately, while Throttle passes a
        // value on only after 1500 ms with no newer edit. Three keystrokes 200 ms apart yield one
        // render of the final text, and its bool result is discarded.
        this.WhenValueChanged(x => x.ZplCode, true)
            .Where(x => !string.IsNullOrEmpty(x))
            .Do(_ =>
            {
                ProgressEnabled = true;
                ProgressValue = 0;
            })
            .Throttle(TimeSpan.FromMilliseconds(1500))
            .Subscribe(x => _ = this.GenrateZplCode(x));
    }

    public Random? randomer { get; set; }

    public ILogger Logger { get; set; }
	
	public IMessageGroupClient? MessageClient { get; set; }
	
    public static object ThisLock = new();

    /// <summary>
    /// The whole string must begin with ^XA and end with ^XZ: "^XA^FDx^FS^XZ" passes, but a leading
    /// space fails, and nothing between the markers is checked.
    /// </summary>
    public static bool IsValidZPL(string zplString)
    {
        string pattern = @"^\^XA[\s\S]*\^XZ$";
        return Regex.IsMatch(zplString, pattern);
    }

    [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
    [System.Security.SecurityCritical]
    private bool GenrateZplCode(string code)
    {
        // When the setting exists, it decides the path for this and later calls; otherwise the
        // current choice stays.
        if (SettingsContainer.Instance.GetSettingBool(SettingsKeys.labelary_FORCE, out bool forceLabelary))
        {
            UseLabelaryClient = forceLabelary;
        }

        ProgressEnabled = true;
        ProgressValue = 0;
        if (string.IsNullOrEmpty(code) || !IsValidZPL(code))
        {
            return false;
        }

        // Must exist before ReplaceMetaDataTags, which calls randomer.Next.
        randomer ??= new Random();

        code = ReplaceMetaDataTags(code);

        ProgressValue = 10;
        try
        {
            // ThisLock is static, so renders from every instance are serialized, including the
            // blocking web call.
            lock (ThisLock)
            {
                if (UseLabelaryClient)
                {
                    ProgressValue = 30;
                    // Blocks until the POST finishes; a null or empty result returns false, and
                    // the finally block still clears progress.
                    var data = this.LabelaryClient(code).GetAwaiter().GetResult();

                    ProgressValue = 80;

                    if (data is { Length: > 0 })
                    {
                        ImageFromBinding = ImageHelper.LoadFromBytes(data);
                        ProgressValue = 100;
                        ProgressEnabled = false;
                        return true;
                    }
                    else
                        return false;
                }

                ProgressValue = 30;

                var analyzeInfo = ZplAnalyzer.Analyze(code);

                ProgressValue = 40;

                // With no parsed labels there is nothing to draw, so progress is reset and false
                // is returned.
                if (analyzeInfo?.LabelInfos == null || analyzeInfo.LabelInfos.Length == 0)
                {
                    ProgressValue = 0;
                    ProgressEnabled = false;

                    return false;
                }


                // Progress rises by one per label from 40, so three labels end at 43 before the
                // jump to 100. Each successful draw replaces ImageFromBinding, so the last
                // drawable label is the one shown.
                foreach (LabelInfo labelInfo in analyzeInfo.LabelInfos)
                {
                    ProgressValue++;
                    byte[]? bitmapByteArray = ZplElementDrawer.Draw(labelInfo.ZplElements, 101.6, 152.4);
                    if (bitmapByteArray == null)
                    {
                        // A null drawing is only logged; the loop moves on and the method still
                        // returns true.
                        this.Logger.Error("ZplView {X} Draw null", code);
                    }
                    else
                    {
                        ImageFromBinding = ImageHelper.LoadFromBytes(bitmapByteArray);
                    }
                }

                ProgressValue = 100;
                ProgressEnabled = false;
            }
            return true;
        }
        catch (AccessViolationException ex)
        {
            // Switching to the web service and rendering through it here does not touch the local
            // drawer again.
            UseLabelaryClient = true;
            // The flag is set before the retry, so later renders skip local drawing even if this
            // retry yields no image.
            this.Logger.Fatal(ex, "ZplView {X}", code);
            byte[]? data = this.LabelaryClient(code).GetAwaiter().GetResult();
            if (data is { Length: > 0 })
            {
                ImageFromBinding = ImageHelper.LoadFromBytes(data);
                return true;
            }

            return false;
        }
        catch (Exception ex) when (ex.Message.Contains("HasFlagSystem.Drawing.Common is not supported on this platform."))
        {
            // Reached only when the message contains that exact text. Only a successful web render
            // switches later calls to the service, and this path returns false even when an image
            // was shown.
            Logger.Error(ex, "ZplView {X}", code);
            byte[]? data = this.LabelaryClient(code).GetAwaiter().GetResult();
            if (data is { Length: > 0 })
            {
                ImageFromBinding = ImageHelper.LoadFromBytes(data);
                UseLabelaryClient = true;
            }
            else
            {
                Logger.Error(ex, "ZplView {X}", code);
            }

            ProgressValue = 100;
            ProgressEnabled = false;
            return false;
        }
        catch (Exception ex)
        {
            this.Logger.Error(ex, "ZplView {X}", code);

            // Any other failure is logged and reported through the message client, if one was
            // resolved, then retried through the web service.
            MessageClient?.SendError("ZplView", ex.Message);

            byte[]? data = this.LabelaryClient(code).GetAwaiter().GetResult();
            if (data is { Length: > 0 })
            {
                ImageFromBinding = ImageHelper.LoadFromBytes(data);
                // After a successful fallback, local drawing is selected again for the next
                // render.
                UseLabelaryClient = false;
            }
            else
            {
                this.Logger.Error(ex, "ZplView {X}", code);
                MessageClient?.SendError("ZplView", ex.Message);
            }

            return false;
        }
        finally
        {
            // Runs after every exit from the try, including the returns inside the lock and each
            // catch, so each of those paths ends with progress at 100 and hidden.
            ProgressValue = 100;
            ProgressEnabled = false;
        }
    }

    private string ReplaceMetaDataTags(string code)
    {
        // Tags match case-insensitively. The numeric tags get random values from 100000 to 999998,
        // since Next excludes its upper bound. The name tags get a fresh GUID suffix, and the date
        // tags get today's date as dd-MM-yyyy.
        code = code.Replace("@NumerRPW@", $"RPW/{randomer.Next(100000, 999999)}/{DateTime.Now.Year}", StringComparison.InvariantCultureIgnoreCase);
        code = code.Replace("@KodKreskowy@", $"{randomer.Next(100000, 999999)}", StringComparison.InvariantCultureIgnoreCase);
        code = code.Replace("@NazwaInstytucji@", $"Nazwa Instytucji {Guid.NewGuid().ToString()}", StringComparison.InvariantCultureIgnoreCase);
        code = code.Replace("@NazwaNadawcy@", $"Nazwa Nadawcy {Guid.NewGuid().ToString()}", StringComparison.InvariantCultureIgnoreCase);
        code = code.Replace("@DataRejestracji@", $"{DateTime.Now:dd-MM-yyyy}", StringComparison.InvariantCultureIgnoreCase);
        code = code.Replace("@DataWplywu@", $"{DateTime.Now:dd-MM-yyyy}", StringComparison.InvariantCultureIgnoreCase);

        return code;
    }

    /// <summary>
    /// Posts the ZPL text as the request body and returns the response bytes. A non-empty override
    /// setting replaces the default endpoint. A non-success status or a logged exception yields
    /// null, which callers reject with their Length check.
    /// </summary>
    private async Task<byte[]> LabelaryClient(string code)
    {
        try
        {
            string url = "http://api.labelary.com/v1/printers/8dpmm/labels/4x6/0/";
            if (SettingsContainer.Instance.GetSetting(SettingsKeys.labelary_FORCE_Url, out string forcedUrl) && !string.IsNullOrEmpty(forcedUrl))
            {
                url = forcedUrl;
            }

            var response = await this.HttpClient.PostAsync(url, new StringContent(code, Encoding.UTF8, "application/x-www-form-urlencoded"));

            if (response.IsSuccessStatusCode)
            {
                return await response.Content.ReadAsByteArrayAsync();
            }
        }
        catch (Exception e)
        {
            Logger.Error(e, "ZplView {Code} LabelaryClient", code);
        }

        return null;
    }
}
