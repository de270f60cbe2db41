/*
 * Contract for handling arguments asynchronously, taking them as a params array.
 */
namespace OBDEREX.Desk.Abstraction.Interfaces
{
	public interface IArgumentsService
	{
		Task Args(params string[] args);
	}
}
