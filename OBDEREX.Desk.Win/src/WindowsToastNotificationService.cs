/*
 * Shows Windows toasts: plain messages with a type-specific icon, and a progress toast whose bar
 * is updated and finally removed. Every toast from one instance carries the same random tag, and
 * the group defaults to a fixed name. A new toast with the same tag and group therefore replaces
 * the earlier one, and updates reach the toast shown last. The container registers this as a
 * singleton, so the tag is shared across the app.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using CommunityToolkit.WinUI.Notifications;
using QUADARIO.Module.Common.Interfaces;
using Serilog;
using Windows.UI.Notifications;

namespace OBDEREX.Desk.Win;

public class WindowsToastNotificationService : INotificationService
{
    private readonly ILogger _logger;
    private const string _group = "appToasts";
    private string _tag = Guid.NewGuid().ToString();

    public WindowsToastNotificationService(ILogger logger)
    {
        _logger = logger;
    }

    public void ShowSimple(string title, string message, string? group = null,
        WindowsNotificationType type = WindowsNotificationType.Success)
    {
        // Success and Info share the information icon, and any unlisted value falls back to
        // success.png.
        string img = type switch
        {
            WindowsNotificationType.Success => Path.Combine(AppContext.BaseDirectory, "Assets", "information.png"),
            WindowsNotificationType.Info => Path.Combine(AppContext.BaseDirectory, "Assets", "information.png"),
            WindowsNotificationType.Warning => Path.Combine(AppContext.BaseDirectory, "Assets", "Warning.jpg"),
            WindowsNotificationType.Error => Path.Combine(AppContext.BaseDirectory, "Assets", "Error.png"),
            _ => Path.Combine(AppContext.BaseDirectory, "Assets", "success.png"),
        };
        new ToastContentBuilder()
            .AddText(title)
            .AddText(message)
            .AddAppLogoOverride(new Uri(img), ToastGenericAppLogoCrop.Circle)
            .SetToastDuration(ToastDuration.Long)
            .Show(toast =>
            {
                toast.Tag = _tag;
                // Storing the default back into the parameter keeps later uses of group in the
                // same call on the same value.
                toast.Group = group ?? (group = _group);
            });
    }

    public void ShowProgress(string title, string message, string label, string? group = null)
    {
        try
        {
            var data = new NotificationData();
            data.Values["progressValue"] = "0";
            data.Values["progressValueString"] = "0%";
            data.Values["progressStatus"] = "Rozpoczynanie...";

            // The bar binds to the three data keys, so updates only need to send new values under
            // those names.
            var bar = new AdaptiveProgressBar
            {
                Title = label,
                Value = new BindableProgressBarValue("progressValue"),
                ValueStringOverride = new BindableString("progressValueString"),
                Status = new BindableString("progressStatus")
            };

            new ToastContentBuilder()
                .AddText(title)
                .AddText(message)
                .AddVisualChild(bar)
                .SetToastScenario(ToastScenario.Reminder)
                .Show(toast =>
                {
                    toast.Tag = _tag;
                    toast.Group = group ?? (group = _group);
                });

            // Pushes the starting values right after Show with the same tag and group, so the bar
            // begins at 0.
            ToastNotificationManagerCompat.CreateToastNotifier().Update(data, _tag, group ?? (group = _group));
        }
        catch (Exception e)
        {
            _logger.Error(e, nameof(ShowProgress));
            throw;
        }
    }

    public void UpdateProgress(int percent, string? status = null, string? group = null)
    {
        try
        {
            // Out-of-range input is clamped. For example, 42 gives "0.42" and "42%", 150 gives "1"
            // and "100%", and -5 gives "0" and "0%".
            int clampedPercent = Math.Clamp(percent, 0, 100);
            var data = new NotificationData();
            data.Values["progressValue"] = (clampedPercent / 100d).ToString("0.##", CultureInfo.InvariantCulture);
            data.Values["progressValueString"] = $"{clampedPercent}%";
            data.Values["progressStatus"] = status ?? "W trakcie...";
            ToastNotificationManagerCompat.CreateToastNotifier().Update(data, _tag, group ?? (group = _group));
        }
        catch (Exception e)
        {
            _logger.Error(e, nameof(UpdateProgress));
            throw;
        }
    }

    public void Complete(string? finalStatus = null, string? group = null)
    {
        try
        {
            var toaster = ToastNotificationManagerCompat.CreateToastNotifier();
            var data = new NotificationData();
            data.Values["progressValue"] = 1.ToString("0.##", CultureInfo.InvariantCulture);
            data.Values["progressValueString"] = $"{100}%";
            data.Values["progressStatus"] = finalStatus ?? "Zakończono";
            toaster.Update(data, _tag, group ?? (group = _group));
            // About a second after the final update, a background task removes the toast from
            // history. An exception there is not caught by the surrounding catch, which logs and
            // rethrows only errors raised on this thread.
            Task.Run(() =>
            {
                Task.Delay(1000).Wait();
                ToastNotificationManagerCompat.History.Remove(_tag, group ?? (group = _group));
            });
        }
        catch (Exception e)
        {
            _logger.Error(e, nameof(Complete));
            throw;
        }
    }
}
