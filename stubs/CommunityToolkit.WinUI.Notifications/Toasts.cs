// Plain stand-in for the Windows toast API that 009 calls (CommunityToolkit.WinUI.Notifications and
// Windows.UI.Notifications). These machines have no Windows toast host: each toast shown, each
// progress update and each removal is recorded in the program's log (Serilog, "Toast ...").
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Serilog;
using Windows.UI.Notifications;

namespace Windows.UI.Notifications
{
    public class ToastNotification
    {
        public string Tag { get; set; }

        public string Group { get; set; }
    }
}

namespace CommunityToolkit.WinUI.Notifications
{
    public enum ToastGenericAppLogoCrop { Default, None, Circle }

    public enum ToastDuration { Short, Long }

    public enum ToastScenario { Default, Alarm, Reminder, IncomingCall }

    public interface IToastBindingGenericChild
    {
    }

    public sealed class BindableString(string bindingName)
    {
        public string BindingName { get; } = bindingName;
    }

    public sealed class BindableProgressBarValue(string bindingName)
    {
        public string BindingName { get; } = bindingName;
    }

    public sealed class AdaptiveProgressBar : IToastBindingGenericChild
    {
        public string Title { get; set; }

        public BindableProgressBarValue Value { get; set; }

        public BindableString ValueStringOverride { get; set; }

        public BindableString Status { get; set; }
    }

    public sealed class NotificationData
    {
        public IDictionary<string, string> Values { get; } = new Dictionary<string, string>();
    }

    public sealed class ToastContentBuilder
    {
        private readonly List<string> _parts = new();

        public ToastContentBuilder AddText(string text)
        {
            _parts.Add(text);
            return this;
        }

        public ToastContentBuilder AddAppLogoOverride(Uri uri, ToastGenericAppLogoCrop? hintCrop = null)
        {
            _parts.Add($"[logo {uri?.LocalPath}]");
            return this;
        }

        /// <summary>
        /// The duration is ignored, unlike the toolkit, which writes it into the toast content;
        /// SetToastScenario below likewise ignores its scenario.
        /// </summary>
        public ToastContentBuilder SetToastDuration(ToastDuration duration) => this;

        public ToastContentBuilder SetToastScenario(ToastScenario scenario) => this;

        public ToastContentBuilder AddVisualChild(IToastBindingGenericChild child)
        {
            // Only a progress bar is kept, and only as its title; the toolkit adds any child to
            // the toast's visual content.
            if (child is AdaptiveProgressBar bar) _parts.Add($"[progress {bar.Title}]");
            return this;
        }

        public void Show(Action<ToastNotification> customize = null)
        {
            var toast = new ToastNotification();
            customize?.Invoke(toast);
            // Nothing is shown: the toast is only written to the log, where the toolkit displays
            // it.
            Log.Information("Toast {Group}/{ToastTag}: {Content}", toast.Group, toast.Tag, string.Join(" | ", _parts));
        }
    }

    public sealed class ToastNotifierCompat
    {
        public void Update(NotificationData data, string tag, string group) =>
            Log.Information("Toast update {Group}/{ToastTag}: {Values}", group, tag, string.Join(", ", data.Values.Select(x => $"{x.Key}={x.Value}")));
    }

    public sealed class ToastNotificationHistoryCompat
    {
        public void Remove(string tag, string group) => Log.Information("Toast removed {Group}/{ToastTag}", group, tag);
    }

    public static class ToastNotificationManagerCompat
    {
        public static ToastNotificationHistoryCompat History { get; } = new();

        public static ToastNotifierCompat CreateToastNotifier() => new();

        public static void Uninstall() => Log.Information("Toast registration removed");
    }

    public static class DesktopNotificationManagerCompat
    {
        public static void RegisterAumidAndComServer<T>(string aumid) where T : NotificationActivator =>
            Log.Information("Toast app id {Aumid} with activator {Activator}", aumid, typeof(T).FullName);

        public static void RegisterActivator<T>() where T : NotificationActivator
        {
        }
    }

    public sealed class NotificationUserInput : IEnumerable<KeyValuePair<string, string>>
    {
        /// <summary>
        /// Always empty here, so an activation never carries user input.
        /// </summary>
        private readonly Dictionary<string, string> _values = new();

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() => _values.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public abstract class NotificationActivator
    {
        public abstract void OnActivated(string arguments, NotificationUserInput userInput, string appUserModelId);
    }
}
