using System;

namespace OBDEREX.Desk.ViewModels;

/// <summary>
/// The menu named a view model type that the container cannot give as a routable view model.
/// </summary>
public class ViewModelNotFoundException(Type type) : Exception($"View model not found: {type?.FullName}");
