/*
 * Defaults for opening a system certificate store; ConnectionString holds braced placeholders
 * named after the other properties, plus readonly.
 */
namespace OBDEREX.Desk.Modules.BrivoTecModule.Podpis.Settings
{
	public class CspSettings
    {
	    public string User { get; set; } = "currentuser";
	    public string Host { get; set; } = "localhost";
	    public string Store { get; set; } = "MY";
	    public string ConnectionString { get; set; } = "system://{user}@{host}/?store={store}&readonly={readonly}";
	    public int AuthAttempts { get; set; } = 1;
	}
}
