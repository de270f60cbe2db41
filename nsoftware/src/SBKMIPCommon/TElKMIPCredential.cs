namespace SBKMIPCommon
{
	using SBBaseClasses;
	using SBKMIPEncodingCommon;

	/// <summary>
	/// Base class for KMIP Credentials.
	/// </summary>
	public abstract class TElKMIPCredential : TSBDisposableBase
	{
		/// <summary>
		/// Set once by the subclass constructor; LoadFromNode compares the node's type against it.
		/// </summary>
		protected internal int FCredentialType;

		protected internal abstract void Clear();

		/// <summary>
		/// Checks whether Credential is set properly.
		/// </summary>
		public abstract bool IsSet();

		/// <summary>
		/// Saves Credential into node.
		/// </summary>
		public abstract void SaveToNode(TElKMIPNode ANode);

		/// <summary>
		/// Loads Credential from node.
		/// </summary>
		public abstract void LoadFromNode(TElKMIPNode ANode);

		public TElKMIPCredential(int CredentialType)
		{
			FCredentialType = CredentialType;
		}

		/// <summary>
		/// Assigns Credential by Source.
		/// </summary>
		public virtual void Assign(TElKMIPCredential Source)
		{
			FCredentialType = Source.CredentialType;
		}

		public int CredentialType
		{
			get { return FCredentialType; }
		}
	
	}
}
