/*
 * Provides asynchronous accessors for printer settings: the default printer, print mode, template
 * files and network or local template paths, code page, label width, height and resolution, and a
 * flag for ZPL bitmap fonts.
 */
namespace OBDEREX.Desk.Modules.BrivoTecModule.Common.Providers;

public interface IPrinterProvider
{
    Task<string> GetDomyslnaDrukarka();

    Task<string> GetTrybWydruku();

    Task<string> GetPlikSzablonu(string kluczUstawien, string kluczSzablonu);

    Task<string> GetSciezkaSzablonySieciowe();

    Task<string> GetSciezkaSzablonyLokalne();

    Task<string> GetStronaKodowa();

    Task<int> PobierzSzerokoscEtykiety();

    Task<int> PobierzWysokoscEtykiety();

    Task<int> PobierzRozdzielczoscEtykiety();

    Task<bool> CzyCzcionkaZPLBitmap();
}
