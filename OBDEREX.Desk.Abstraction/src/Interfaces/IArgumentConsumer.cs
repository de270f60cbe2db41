/*
 * Contract for receiving command-line style arguments as a string array, synchronously.
 */
namespace OBDEREX.Desk.Abstraction.Interfaces
{
	public interface IArgumentConsumer
	{
		void Args(string[] arguments);
	}
}
