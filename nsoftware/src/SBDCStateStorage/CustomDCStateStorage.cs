using System.IO;
using SBUtils;
using SBBaseClasses;

namespace SBDCStateStorage
{
	/// <summary>
	/// Base class for custom state storage implementations
	/// </summary>
	public class TElCustomDCStateStorage : TSBComponentBase
	{
		/// <summary>
		/// Performs destructor activities
		/// </summary>
		public override void  Destroy()
		{
			base.Destroy();
		}

		/// <summary>
		/// Creates and opens a stream for pre-signed data
		/// </summary>
		/// <param name="TransactionID">Transaction identifier to create a pre-signed stream for</param>
		public virtual Stream OpenPreSignedStream(string TransactionID)
		{
			// Subclasses must override this; the base class has no storage of its own and always
			// throws with error code 131137.
			throw new EElDCStateStorageError(131137, "Feature is not implemented");
		}

		/// <summary>
		/// Deletes the pre-signed stream
		/// </summary>
		/// <param name="TransactionID">Transaction identifier to delete a pre-signed stream for</param>
		public virtual void  DeletePreSignedStream(string TransactionID)
		{
			throw new EElDCStateStorageError(131137, "Feature is not implemented");
		}
	}

	/// <summary>
	/// Error type raised by the state storage classes; it only forwards the code and message to the
	/// base error.
	/// </summary>
	internal class EElDCStateStorageError : EZalreNoError
	{
		public EElDCStateStorageError(int AErrorCode, string AMessage):base(AErrorCode, AMessage)
		{
		}
	}
}
