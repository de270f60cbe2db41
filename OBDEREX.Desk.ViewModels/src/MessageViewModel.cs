/*
 * A pop-up message with a title and body that hides itself: outside the designer, a three-second
 * timer sets Visible to false, and the CloseMessage command does the same sooner through Close and
 * Dispose.
 */
using System;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Avalonia.Controls;
using DynamicData;
using ReactiveUI;

namespace OBDEREX.Desk.ViewModels;

public class MessageViewModel : ReactiveObject, IDisposable
{
    private string _body; 
    private bool _visible = true; 

    /// <summary>
    /// Both title and body must be non-empty; null or empty throws ArgumentException naming the
    /// parameter.
    /// </summary>
    public MessageViewModel(string title, string body)
    {
        const string errorMessage = "Value cannot be null or empty.";
        if (string.IsNullOrEmpty(title))
        {
            throw new ArgumentException(errorMessage, nameof(title));
        }

        if (string.IsNullOrEmpty(body))
        {
            throw new ArgumentException(errorMessage, nameof(body));
        }

        Title = title;
        Body = body;

        if (!Design.IsDesignMode)
        {
            Observable.Timer(TimeSpan.FromSeconds(3))
                .Subscribe(_ =>
                {
                    Visible = false;
                    Dispose();
                });
        }

        CloseMessage = ReactiveCommand.Create(Close);
    }

    public string Title { get; set; }

    public string Body
    {
        get => _body;
        set => this.RaiseAndSetIfChanged(ref _body, value);
    }

    public bool Visible
    {
        get => _visible;
        set => this.RaiseAndSetIfChanged(ref _visible, value);
    }

    public ReactiveCommand<Unit, Unit> CloseMessage { get; set; }


    /// <summary>
    /// Only hides the message; a second call, from the timer after a close, changes nothing and
    /// raises no notification.
    /// </summary>
    public void Dispose()
    {
        Visible = false;
    }

    private void Close()
    {
        Dispose();
    }
}
