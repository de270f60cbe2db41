/*
 * Draws one bar for each long column series of the view model, as plain filled rectangles in the
 * Bars items control. The bars are rebuilt whenever the Series collection changes while the view
 * is active.
 */
using System;
using System.Linq;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using LiveChartsCore.SkiaSharpView;
using LiveChartsCore.SkiaSharpView.Painting;
using OBDEREX.Desk.ViewModels;
using ReactiveUI;
using ReactiveUI.Avalonia;

namespace OBDEREX.Desk.Views;

/// <summary>
/// The memory chart under the main window's screens; its view model draws only on a
/// non-production version.
/// </summary>
public partial class AppStateViewerView : ReactiveUserControl<AppStateViewerViewModel>
{
    public AppStateViewerView()
    {
        AvaloniaXamlLoader.Load(this);
        this.WhenActivated(d => d(System.Reactive.Linq.Observable
            .FromEventPattern<System.Collections.Specialized.NotifyCollectionChangedEventHandler, System.Collections.Specialized.NotifyCollectionChangedEventArgs>(
                h => ViewModel!.Series.CollectionChanged += h, h => ViewModel!.Series.CollectionChanged -= h)
            .Subscribe(_ => DrawBars())));
    }

    /// <summary>
    /// Heights are scaled so the largest first value is 80: values 50 and 200 give 20 and 80. Max
    /// is at least 1, so all-zero values give height 0 instead of dividing by zero.
    /// </summary>
    private void DrawBars()
    {
        var columns = ViewModel!.Series.OfType<ColumnSeries<long>>().ToList();
        var max = Math.Max(1, columns.Select(x => x.Values?.FirstOrDefault() ?? 0).DefaultIfEmpty(0).Max());
        // A solid fill paint gives the bar its colour through its packed uint form; any other
        // paint falls back to MediumPurple.
        this.FindControl<ItemsControl>("Bars")!.ItemsSource = columns
            .Select(x => new
            {
                Height = 80.0 * (x.Values?.FirstOrDefault() ?? 0) / max,
                Fill = new SolidColorBrush((x.Fill as SolidColorPaint) is { } paint ? Color.FromUInt32((uint)paint.Color) : Colors.MediumPurple),
            })
            .ToList();
    }
}
