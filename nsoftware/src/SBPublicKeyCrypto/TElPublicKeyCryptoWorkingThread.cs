/*
 * Runs one public-key operation on a background thread by dispatching to the owner's internal
 * encrypt, decrypt, sign, detached-sign, verify or detached-verify method. The input is either
 * data the owner already holds or this thread's input, output and signature streams with their
 * counts. Execute records the outcome in FSuccess, FErrorMessage and FVerificationResult, then
 * calls the owner's OnThreadTerminate, which can read them through the public properties.
 * ProgressHandler returns the thread's Terminated flag as Cancel.
 */
namespace SBPublicKeyCrypto
{
#pragma warning disable 1591

/// <summary>
/// Defines TElPublicKeyCryptoWorkingThread class.
/// </summary>
internal partial class TElPublicKeyCryptoWorkingThread : SBThreading.TElThread
{
	/// <summary>
	/// Copies the thread's Terminated flag into Cancel, so a terminate request cancels any running
	/// operation that reports progress through this handler.
	/// </summary>
	internal void ProgressHandler(long Total, long Current, object Data,
		ref bool Cancel)
	{
		Cancel = Terminated;
	} // ProgressHandler

	/// <summary>
	/// Runs entry point. 
	/// </summary>
	protected override void Execute()
	{
		// Resets the outcome first, so a failed run does not keep a previous run's success flag or
		// error text.
		FSuccess = false;
		FErrorMessage = "";
		try
		{
			// FStreamInput picks the stream overloads; otherwise the owner works on data it
			// already holds.
			if (!FStreamInput)
			{
				if (FOperation == TOp.opEncrypt)
					FOwner.InternalEncrypt();
				else if (FOperation == TOp.opDecrypt)
					FOwner.InternalDecrypt();
				else if (FOperation == TOp.opSign)
					FOwner.InternalSign();
				else if (FOperation == TOp.opSignDetached)
					FOwner.InternalSignDetached();
				else if (FOperation == TOp.opVerify)
					FVerificationResult = FOwner.InternalVerify();
				else if (FOperation == TOp.opVerifyDetached)
					FVerificationResult = FOwner.InternalVerifyDetached();
			}
			else
			{
				// In the stream branch, detached verification also takes the signature stream and
				// its own count, FSigCount.
				if (FOperation == TOp.opEncrypt)
					FOwner.InternalEncrypt(FInStream, FOutStream, FCount);
				else
					if (FOperation == TOp.opDecrypt)
					FOwner.InternalDecrypt(FInStream, FOutStream, FCount);
				else
					if (FOperation == TOp.opSign)
					FOwner.InternalSign(FInStream, FOutStream, FCount);
				else
					if (FOperation == TOp.opSignDetached)
					FOwner.InternalSignDetached(FInStream, FOutStream, FCount);
				else
					if (FOperation == TOp.opVerify)
					FVerificationResult = FOwner.InternalVerify(FInStream, FOutStream, FCount);
				else
					if (FOperation == TOp.opVerifyDetached)
							FVerificationResult = FOwner.InternalVerifyDetached(FInStream,
						FSigStream, FCount, FSigCount);
			}
			// Reached only when the dispatched call returns without throwing; an operation
			// matching no branch also ends here as success.
			FSuccess = true;
		}
		#pragma warning disable 0168
		catch (System.Exception E)
		{
			// If the global handler returns true, the exception propagates and OnThreadTerminate
			// below is skipped; otherwise the message is kept and Success stays false.
			if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
				throw;
			FErrorMessage = E.Message;
		}
		#pragma warning restore 0168
		// Runs after success or a handled failure, once all three result fields are set.
		FOwner.OnThreadTerminate(this);
	} // Execute

	#region Public members.

	/// <summary>
	/// Holds the verification result. 
	/// </summary>
	public TSBPublicKeyVerificationResult VerificationResult
	
	{
		get	{ return FVerificationResult; }
	}

	/// <summary>
	/// Holds the error message. 
	/// </summary>
	public string ErrorMessage
	
	{
		get	{ return FErrorMessage; }
	}

	/// <summary>
	/// Refers to the result of operation. 
	/// </summary>
	public bool Success
	
	{
		get	{ return FSuccess; }
	}
	#endregion
} // TElPublicKeyCryptoWorkingThread

#pragma warning restore 1591
} // namespace SBPublicKeyCrypto
