// Plain stand-in for the Windows certificate picker (X509Certificate2UI from
// System.Windows.Extensions, which only works on Windows). SelectFromCollection shows the
// certificates it is given in a small Avalonia window and returns the ones the user picked (empty
// when the window is closed without a choice). Without a running Avalonia application (a test, a
// console) the choice is read from the environment variable EZD_CERT_CHOICE (serial number or
// thumbprint of one of the given certificates).
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Layout;
using Avalonia.Threading;

namespace System.Security.Cryptography.X509Certificates
{
    /// <summary>
    /// The window is built and shown on the UI thread while the caller blocks on the result.
    /// Closing the window after OK leaves the OK choice, because TrySetResult keeps the first
    /// result.
    /// </summary>
    public enum X509SelectionFlag
    {
        SingleSelection = 0,
        MultiSelection = 1,
    }

    public static class X509Certificate2UI
    {
        public const string ChoiceVariable = "EZD_CERT_CHOICE";

        public static X509Certificate2Collection SelectFromCollection(X509Certificate2Collection certificates, string title, string message, X509SelectionFlag selectionFlag)
        {
            if (certificates == null) throw new ArgumentNullException(nameof(certificates));

            if (Application.Current?.ApplicationLifetime is IClassicDesktopStyleApplicationLifetime)
            {
                // Here a call on the UI thread throws, because the blocking wait would never let
                // the window run. The Windows dialog is modal and may be opened from the UI
                // thread.
                return Dispatcher.UIThread.CheckAccess()
                    ? throw new InvalidOperationException("The certificate picker waits for the user and cannot be called on the UI thread.")
                    : Dispatcher.UIThread.InvokeAsync(() => ShowAsync(certificates, title, message, selectionFlag)).GetAwaiter().GetResult();
            }

            var choice = Environment.GetEnvironmentVariable(ChoiceVariable);
            var result = new X509Certificate2Collection();
            if (!string.IsNullOrEmpty(choice))
            {
                result.AddRange(certificates.Cast<X509Certificate2>()
                    .Where(c => string.Equals(c.SerialNumber, choice, StringComparison.OrdinalIgnoreCase) || string.Equals(c.Thumbprint, choice, StringComparison.OrdinalIgnoreCase))
                    .Take(selectionFlag == X509SelectionFlag.SingleSelection ? 1 : int.MaxValue)
                    .ToArray());
            }
            return result;
        }

        private static Task<X509Certificate2Collection> ShowAsync(X509Certificate2Collection certificates, string title, string message, X509SelectionFlag selectionFlag)
        {
            var done = new TaskCompletionSource<X509Certificate2Collection>();
            var items = certificates.Cast<X509Certificate2>().ToList();
            var list = new ListBox
            {
                ItemsSource = items.Select(c => $"{c.GetNameInfo(X509NameType.SimpleName, false)}  |  {c.Issuer}  |  {c.NotAfter:d}  |  {c.SerialNumber}").ToList(),
                SelectionMode = selectionFlag == X509SelectionFlag.MultiSelection ? SelectionMode.Multiple : SelectionMode.Single,
                Height = 240,
            };
            var ok = new Button { Content = "OK", HorizontalAlignment = HorizontalAlignment.Right };
            var window = new Window
            {
                Title = title,
                Width = 760,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                SizeToContent = SizeToContent.Height,
                Content = new StackPanel
                {
                    Margin = new Thickness(12),
                    Spacing = 8,
                    Children = { new TextBlock { Text = message }, list, ok },
                },
            };
            ok.Click += (_, _) =>
            {
                var chosen = new X509Certificate2Collection();
                foreach (var index in list.Selection.SelectedIndexes) chosen.Add(items[index]);
                done.TrySetResult(chosen);
                window.Close();
            };
            window.Closed += (_, _) => done.TrySetResult(new X509Certificate2Collection());
            window.Show();
            window.Activate();
            return done.Task;
        }
    }
}
