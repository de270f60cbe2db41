/*
 * Transport contract: open, signal available data, close with a Silent flag, and report whether it
 * is active.
 */
namespace SBBaseClasses
{
	public interface IElTransport
	{
		void Open();
		void DataAvailable();
		void Close(bool Silent);
		bool GetActive();
	}
}
