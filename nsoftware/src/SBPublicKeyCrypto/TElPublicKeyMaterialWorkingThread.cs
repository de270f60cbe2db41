using System;

using SBUtils;
using SBBaseClasses;
using SBThreading;
using SBPGP;
using SBCustomCertStorage;


namespace SBPublicKeyCrypto
{
	/// <summary>
	/// TElPublicKeyMaterialWorkingThread is an internal class used for the 
	/// asynchronous generation of the public keys.
	/// </summary>
	internal partial class TElPublicKeyMaterialWorkingThread : TElThread
	{
		internal void ProgressHandler(long Total, long Current, object Data, ref bool Cancel)
		{
			// Cancel is set while generation is in progress, so termination stops key generation
			// at its next progress callback.
			Cancel = Terminated;
		}

		/// <summary>
		/// The actual thread routine
		/// </summary>
		protected override void Execute()
		{
			// Success is reset first so that any failure leaves it false.
			FSuccess = false;

			try 
			{
				// A nonzero FQBits is honoured only for DSA keys; every other key type uses FBits
				// alone.
				if (((FOwner is TElDSAKeyMaterial) && (FQBits != 0))) 
				{
					(FOwner as TElDSAKeyMaterial).InternalGenerate(FBits, FQBits);
				}
				else 
				{
					FOwner.InternalGenerate(FBits);
				}

				FSuccess = true;
			}
			catch (Exception E) 
			{
				// If the default handler asks for it, the exception is rethrown, and in that case
				// neither the message nor the owner notification below happens.
				if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
					throw;
				FErrorMessage = E.Message;
			}

			// The owner is notified on both success and handled failure, after Success or
			// ErrorMessage has been set.
			FOwner.OnThreadTerminate(this);
		}

		//   @prop(Success)
		/// <summary>
		/// Indicates if the thread completed it's operation successfully.
		/// </summary>
		public bool Success 
		{
			get 
			{
				return FSuccess;
			}
		}

		//   @prop(ErrorMessage)
		/// <summary>
		/// If the Success property is false, the ErrorMessage property holds the reason why
		/// the thread failed.
		/// </summary>
		public string ErrorMessage 
		{
			get 
			{
				return FErrorMessage;
			}
		}
	}
}
