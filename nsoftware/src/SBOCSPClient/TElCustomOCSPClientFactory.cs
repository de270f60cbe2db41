/*
 * Contract for OCSP client factories: SupportsLocation tests a URI, and GetClientInstance creates
 * the client.
 */
namespace SBOCSPClient
{
	/// <exclude/>
	public abstract class TElCustomOCSPClientFactory
	{
        public abstract bool SupportsLocation(string URI);

        public abstract TElOCSPClient GetClientInstance(object Validator);

        protected TElCustomOCSPClientFactory()
        {
        }
	}
}
