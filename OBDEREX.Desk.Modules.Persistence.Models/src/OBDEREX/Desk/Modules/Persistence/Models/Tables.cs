/*
 * Table name constants used by the Table attributes on the entity classes, so each model and its
 * table name stay in one place.
 */
namespace OBDEREX.Desk.Modules.Persistence.Models;

public static class Tables
{
    public const string Log = "lm";
    public const string InternalConfig = "internalconfig";
    public const string Messages = "cm";
    public const string Wiazania = "wiazania";
    public const string GrupaJezykowa = "grupajezykowa";
    public const string GrupaJezykowaInput = "fgrupajezykowainput";
    public const string GrupaJezykowaInputValues = "fgrupajezykowainputvalues";
}
