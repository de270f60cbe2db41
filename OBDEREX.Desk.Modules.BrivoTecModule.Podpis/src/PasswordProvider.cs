/*
 * Shows a non-modal, topmost PIN window on the UI thread and returns a task that completes when
 * the user answers. OK gives the typed text, and an empty box gives an empty string. Closing the
 * window any other way cancels the task.
 */
using System;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Layout;
using Avalonia.Threading;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Podpis
{
    /// <summary>
    /// Asks the user for the token PIN in a small window. Closing the window without confirming
    /// cancels the operation.
    /// </summary>
    public class PasswordProvider : IPasswordProvider
    {
        public Task<string> PobierzHaslo()
        {
            // InvokeAsync unwraps the returned task, so callers on any thread can await the PIN
            // itself.
            return Dispatcher.UIThread.InvokeAsync(ShowPinWindow);
        }

        private static Task<string> ShowPinWindow()
        {
            var result = new TaskCompletionSource<string>();
            var pin = new TextBox { PasswordChar = '*', Width = 220 };
            var ok = new Button { Content = "OK", IsDefault = true, HorizontalAlignment = HorizontalAlignment.Right };
            var window = new Window
            {
                Title = "Podpis",
                SizeToContent = SizeToContent.WidthAndHeight,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                Topmost = true,
                CanResize = false,
                Content = new StackPanel
                {
                    Margin = new Avalonia.Thickness(16),
                    Spacing = 8,
                    Children = { new TextBlock { Text = "Podaj kod PIN karty" }, pin, ok }
                }
            };
            ok.Click += (_, _) =>
            {
                result.TrySetResult(pin.Text ?? string.Empty);
                window.Close();
            };
            // OK sets the result before it closes the window, so Closed fires as well;
            // TrySetCanceled then does nothing because the task is already complete.
            window.Closed += (_, _) => result.TrySetCanceled();
            window.Opened += (_, _) => pin.Focus();
            window.Show();
            return result.Task;
        }
    }
}
