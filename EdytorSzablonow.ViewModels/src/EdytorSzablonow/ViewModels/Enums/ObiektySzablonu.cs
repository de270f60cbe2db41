/*
 * Kinds of objects that a template can contain.
 */
namespace EdytorSzablonow.ViewModels.Enums;

public enum ObiektySzablonu
{
    QrCode,
    KodKreskowy,
    Linja,
    Prostokat,
    Tekst
}
