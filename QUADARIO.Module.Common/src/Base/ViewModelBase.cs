/*
 * Root view model that supplies a Serilog logger scoped to TVm, a ValidationContext for
 * ReactiveUI.Validation rules, and a message client shared per view-model type.
 */
using Avalonia.Controls;
using FluentValidation;
using OBDEREX.Desk.Common.Providers;
using OBDEREX.Desk.Models.Enums;
using QUADARIO.Module.Common.Models;
using ReactiveUI;
using ReactiveUI.Validation.Abstractions;
using ReactiveUI.Validation.Contexts;
using Serilog;
using Splat;

namespace QUADARIO.Module.Common.Base;

public abstract class ViewModelBase<TVm> : ReactiveObject, IValidatableViewModel
{
    private ILogger? _logger;
    protected ILogger Logger => _logger ?? (_logger = LoggerProvider.Instance.ForContext<TVm>());
        
    public ValidationContext ValidationContext { get; } = new();
    
    private static IMessageGroupClient? _messageClient;
    /// <summary>
    /// Static fields of a generic class exist per closed type, so each TVm resolves and caches its
    /// own client. In design mode this returns null without touching the locator.
    /// </summary>
    protected static IMessageGroupClient? MessageClient => Design.IsDesignMode ? null : _messageClient ?? (_messageClient = Locator.Current?.GetService<IMessageGroupClient>());

    protected ViewModelBase()
    {
    }
}
