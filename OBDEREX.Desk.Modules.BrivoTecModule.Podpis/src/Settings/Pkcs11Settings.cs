/*
 * PKCS #11 connection settings: driver library paths tried in order, the slot probed first (slot 0
 * by default), and a connection string template with braced placeholders for user, PIN, driver,
 * slot and flags.
 */
namespace OBDEREX.Desk.Modules.BrivoTecModule.Podpis.Settings
{
	using System.Collections.Generic;
	public class Pkcs11Settings
    {
	    public IEnumerable<string> Drivers { get; set; } = System.Array.Empty<string>();
        
	    public int Slot { get; set; }
        
	    public string User { get; set; } = "user";
        
		public bool TokenPresenceVerification => false;
        
	    public string ConnectionString { get; set; } = "pkcs11://{user}:{pin}@/{driver}?slot={slot}&readonly={readonly}&login={login}";
        
	    public int AuthAttempts { get; set; } = 1;
	}
}
