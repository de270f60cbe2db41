using Avalonia.Controls;
using Avalonia.Data;

namespace OBDEREX.Desk.Common.Controls;

/// <summary>
/// File picker: the path, a button that picks a file and one that loads it; its DataContext is a
/// WybieraczPlikuViewModel (034). The program's own control that the Kreator views name (assembly
/// OBDEREX.Desk.Common.Controls is not in the repository); written from those views.
/// </summary>
public class WybieraczPliku : UserControl
{
    public WybieraczPliku()
    {
        var sciezka = new TextBox { [!TextBox.TextProperty] = new Binding("SciezkaDoPliku") { Mode = BindingMode.TwoWay }, Margin = new Avalonia.Thickness(5) };
        var wybierz = new Button { Content = "Wybierz plik", [!Button.CommandProperty] = new Binding("WybierzPlik"), Margin = new Avalonia.Thickness(5) };
        var wczytaj = new Button { Content = "Wczytaj", [!Button.CommandProperty] = new Binding("WczytajPlik"), Margin = new Avalonia.Thickness(5) };
        Grid.SetColumn(wybierz, 1);
        Grid.SetColumn(wczytaj, 2);
        Content = new Grid { ColumnDefinitions = new ColumnDefinitions("*,Auto,Auto"), Children = { sciezka, wybierz, wczytaj } };
    }
}
