/*
 * Holds a username and an optional password as a KMIP credential of type 1 and converts it to and
 * from a credential node tree. IsSet requires the username, and both SaveToNode and LoadFromNode
 * check it. An empty password is not written.
 */
namespace SBKMIPCommon
{
	using System;

	using SBKMIPConstants;
	using SBKMIPEncodingCommon;

	/// <summary>
	/// Contains a Password Credential.
	/// </summary>
	public class TElKMIPPasswordCredential : TElKMIPCredential
	{
		protected internal string FUsername;
		protected internal string FPassword;

		/// <summary>
		/// Empty strings mark the fields as unset, and an empty username makes IsSet false.
		/// </summary>
		protected internal override void Clear()
		{
			FUsername = "";
			FPassword = "";
		}

		/// <summary>
		/// Passes 1 to the base as the credential type, and LoadFromNode later requires the node's
		/// type to match it.
		/// </summary>
		public TElKMIPPasswordCredential(string Username = "", string Password = "")  : base(1)
		{
			FUsername = Username;
			FPassword = Password;
		}

		public override bool IsSet()
		{
			bool result = FUsername != "";
			return result;
		}

		public override void SaveToNode(TElKMIPNode ANode)
		{
			if (!(IsSet()))
				throw new EElKMIPError("Invalid Credential");

			ANode.TagName = SBKMIPEncodingCommon.__Global.SB_KMIP_TAG_CREDENTIAL;
			ANode.TagType = 1;
			TElKMIPNode Credential = new TElKMIPNode(SBKMIPEncodingCommon.__Global.SB_KMIP_TAG_CREDENTIAL_TYPE, 5, FCredentialType, null);
			ANode.AddChildNode(Credential);
			// The username and password are nested under a credential value child rather than
			// placed directly in the credential node.
			int idx = ANode.AddChildNode(new TElKMIPNode(SBKMIPEncodingCommon.__Global.SB_KMIP_TAG_CREDENTIAL_VALUE));
			ANode[idx].AddChildNode(new TElKMIPNode(SBKMIPEncodingCommon.__Global.SB_KMIP_TAG_USERNAME, 7, FUsername));
			if (FPassword != "")
				ANode[idx].AddChildNode(new TElKMIPNode(SBKMIPEncodingCommon.__Global.SB_KMIP_TAG_PASSWORD, 7, FPassword));
		}

		public override void LoadFromNode(TElKMIPNode ANode)
		{
			if (SBUtils.__Global.CompareContent(ANode.TagName, SBKMIPEncodingCommon.__Global.SB_KMIP_TAG_CREDENTIAL))
			{
				Clear();
				int i;
				int CredentialValueIndex = -1;
				int Type = -1;
				// If the type or value child appears more than once, the last one wins. Other
				// children are ignored.
				for (i = 0; i <= ANode.ChildNodesCount-1; i++)
				{
					if (SBUtils.__Global.CompareContent(ANode[i].TagName, SBKMIPEncodingCommon.__Global.SB_KMIP_TAG_CREDENTIAL_TYPE))
						Type = ANode[i].ValueAsInteger;
					if (SBUtils.__Global.CompareContent(ANode[i].TagName, SBKMIPEncodingCommon.__Global.SB_KMIP_TAG_CREDENTIAL_VALUE))
						CredentialValueIndex = i;
				}
				// For example, a node whose credential type child holds 2 throws Invalid
				// Credential, and so does a node with no credential value child.
				if ((Type == FCredentialType) && (CredentialValueIndex > -1))
				{
					for (i = 0; i <= ANode[CredentialValueIndex].ChildNodesCount-1; i++)
					{
						if (SBUtils.__Global.CompareContent(ANode[CredentialValueIndex][i].TagName, SBKMIPEncodingCommon.__Global.SB_KMIP_TAG_USERNAME))
							FUsername = ANode[CredentialValueIndex][i].ValueAsString;
						if (SBUtils.__Global.CompareContent(ANode[CredentialValueIndex][i].TagName, SBKMIPEncodingCommon.__Global.SB_KMIP_TAG_PASSWORD))
							FPassword = ANode[CredentialValueIndex][i].ValueAsString;
					}
					// A credential value without a username child is rejected. A missing password
					// stays empty after Clear.
					if (!(IsSet()))
						throw new EElKMIPError("Invalid Credential");
				}
				else
					throw new EElKMIPError("Invalid Credential");
			}
			else
				throw new EElKMIPError("Wrong Tag Name");
		}

		public override void Assign(TElKMIPCredential Source)
		{
			// Only another password credential is accepted, and the base copies the credential
			// type.
			if (!((Source is TElKMIPPasswordCredential)))
				throw new EElKMIPError("Invalid type cast");

			base.Assign(Source);
			FUsername = (Source as TElKMIPPasswordCredential).Username;
			FPassword = (Source as TElKMIPPasswordCredential).Password;
		}

		public string Username
		{
			get { return FUsername; }
		}

		public string Password
		{
			get { return FPassword; }
		}
	
	}
}
