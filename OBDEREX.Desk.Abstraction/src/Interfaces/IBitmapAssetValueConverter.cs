using Avalonia.Data.Converters;

namespace OBDEREX.Desk.Abstraction.Interfaces;

/// <summary>
/// Converts an asset name to the bitmap the views show.
/// </summary>
public interface IBitmapAssetValueConverter : IValueConverter
{
}
