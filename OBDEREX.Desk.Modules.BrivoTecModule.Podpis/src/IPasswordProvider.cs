/*
 * Supplies a password asynchronously; the PKCS #11 provider awaits it as the token PIN.
 */
namespace OBDEREX.Desk.Modules.BrivoTecModule.Podpis
{
	using System.Threading.Tasks;

	public interface IPasswordProvider
    {
        Task<string> PobierzHaslo();
    }
}
