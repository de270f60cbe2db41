namespace SBKMIPCommon
{
	using System;

	using SBBaseClasses;
	using SBKMIPEncodingCommon;

	/// <summary>
	/// Base class for KMIP Manage Objects.
	/// </summary>
	public abstract class TElKMIPObject : TSBDisposableBase
	{
		/// <summary>
		/// Checks whether Object is set properly.
		/// </summary>
		public abstract bool IsSet();

		/// <summary>
		/// Saves Object into node.
		/// </summary>
		public abstract void SaveToNode(TElKMIPNode ANode);

		/// <summary>
		/// Loads Object from node.
		/// </summary>
		public abstract void LoadFromNode(TElKMIPNode ANode);

		/// <summary>
		/// Assigns Object by Source.
		/// </summary>
		public abstract void Assign(TElKMIPObject Source);
	}
}
