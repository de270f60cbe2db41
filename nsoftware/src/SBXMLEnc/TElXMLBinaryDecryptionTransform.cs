/*
 * Implements the binary decryption transform. It decrypts each EncryptedData element found under
 * the given node or nodes with a TElXMLDecryptor and appends the plaintexts to FTransformedData in
 * order. Key data comes from FKeyData, and when decryption fails the FOnKeyData callback can
 * supply other key data for another attempt. Raw byte input is rejected with an exception.
 */
namespace SBXMLEnc
{
	public class TElXMLBinaryDecryptionTransform : TElXMLCustomDecryptionTransform
	{
		protected internal override SBXMLTransform.TElXMLTransform Clone()
		{
			int i;
			// The clone is a new TElXMLBinaryDecryptionTransform; only the algorithm URI,
			// key data, key callback and except list are carried over.
			SBXMLTransform.TElXMLTransform result = new TElXMLBinaryDecryptionTransform();
			result.TransformAlgorithmURI = FTransformAlgorithmURI;
			((TElXMLCustomDecryptionTransform)((result is TElXMLCustomDecryptionTransform) ? result : null)).FKeyData = FKeyData;
			((TElXMLCustomDecryptionTransform)((result is TElXMLCustomDecryptionTransform) ? result : null)).FOnKeyData = FOnKeyData;
			// Each item of the except list is cloned in turn rather than shared with the copy.
			int stop = FExcepts.Count - 1;
			i = 0;
			if (i <= stop) /* ascending */
			{
				stop++;
				do
					((TElXMLCustomDecryptionTransform)((result is TElXMLCustomDecryptionTransform) ? result : null)).Add(this[i].Clone());
				while (++i != stop);
			}
			return result;
		}

		protected internal byte[] DecryptBinary(SBXMLCore.TElXMLDOMElement EncryptedData)
		{
			TElXMLDecryptor Decryptor;
			// This local hides the FKeyData field and starts null; it carries the key data the
			// callback returns from one retry to the next.
			SBXMLSec.TElXMLKeyInfoData FKeyData = null;
			int Error;
			var result = default(byte[]);
			SBUtils.__Global.SetLength(ref result, 0);
			Decryptor = new TElXMLDecryptor(null);
			try
			{
				Decryptor.Load(EncryptedData);
				if (this.FKeyData != null)
				{
					// Decryptor.EncryptKey decides whether the key data is set as the
					// key-encryption key or as the data key.
					if (Decryptor.EncryptKey)
						Decryptor.KeyEncryptionKeyData = this.FKeyData;
					else
						Decryptor.KeyData = this.FKeyData;
					Error = Decryptor.Decrypt(EncryptedData.OwnerDocument);
				}
				else
					Error = 34303;
				// Without key data a nonzero code is set, so the callback, if there is one, is
				// asked for keys.
				if (FOnKeyData != null)
				{
					// Retries until decryption gives 0 or 34050, the two codes accepted below, or
					// until the callback returns false; a callback that returns no key data still
					// triggers another attempt with the keys already set.
					while ((Error != 0) && (Error != 34050))
					{
						if (!FOnKeyData(this, EncryptedData, Decryptor, Error, ref FKeyData))
							break;
						if (FKeyData != null)
						{
							if (Decryptor.EncryptKey)
								Decryptor.KeyEncryptionKeyData = FKeyData;
							else
								Decryptor.KeyData = FKeyData;
						}
						Error = Decryptor.Decrypt(EncryptedData.OwnerDocument);
					}
				}
				// Any other code ends in an exception that shows the code in hex; the finally
				// block frees the decryptor either way.
				if (Error == 0 || Error == 34050)
					result = Decryptor.DecryptedData;
				else
					throw new SBXMLDefs.EElXMLTransformError(725516, "Binary decryption transform failed. Error code: 0x{0:x}", Error);
			}
			finally
			{
				object tempObject1 = Decryptor;
				SBUtils.__Global.FreeAndNil(ref tempObject1);
				Decryptor = (TElXMLDecryptor)tempObject1;
			}
			return result;
		}

		public override string GetDefaultTransformAlgorithmURI()
		{
			string result = "http://www.w3.org/2002/07/decrypt#Binary";
			return result;
		}

		public override bool IsTransformAlgorithmSupported(string Algorithm)
		{
			bool result = Algorithm == "http://www.w3.org/2002/07/decrypt#Binary";
			return result;
		}

		public override SBXMLTransform.TElXMLTransform CreateInstance()
		{
			SBXMLTransform.TElXMLTransform result = new TElXMLBinaryDecryptionTransform();
			return result;
		}

		/// <summary>
		/// Only node input is accepted; the transformed data is cleared before the exception is
		/// thrown.
		/// </summary>
		public override short TransformData(byte[] Data)
		{
			ClearData();
			throw new SBXMLDefs.EElXMLTransformError(725514, "Cann't apply {0} transform to binary data. ({1})", "Binary Decryption", "");
		}

		public override short TransformData(SBXMLCore.TElXMLDOMNode Node, SBXMLCore.TElXMLDOMNode Reference)
		{
			ClearData();
			SBXMLCore.TElXMLNodeSet Elements;
			int i;
			short result = 1;
			// A null node leaves the data empty and still returns 1, the same value a completed
			// run returns.
			if (Node == null)
			{
				return result;
			}
			Elements = GetEncryptedDataElements(Node);
			try
			{
				int stop = Elements.Count - 1;
				i = 0;
				if (i <= stop) /* ascending */
				{
					stop++;
					do
					{
						// Only element nodes (DOM node type 1) are decrypted, and their results
						// are appended in the order the element set lists them.
						if ((int) Elements[i].NodeType == 1)
							FTransformedData = SBUtils.__Global.SBConcatArrays(FTransformedData, DecryptBinary((Elements[i] as SBXMLCore.TElXMLDOMElement)));
					}
					while (++i != stop);
				}
			}
			finally
			{
				object tempObject1 = Elements;
				SBUtils.__Global.FreeAndNil(ref tempObject1);
				Elements = (SBXMLCore.TElXMLNodeSet)tempObject1;
			}
			return result;
		}

		/// <summary>
		/// Applies the single-node logic to each node in the list and appends every result to one
		/// buffer, which is cleared once at the start.
		/// </summary>
		public override short TransformData(SBXMLCore.TElXMLDOMNodeList Nodes, SBXMLCore.TElXMLDOMNode[] Reference)
		{
			ClearData();
			SBXMLCore.TElXMLNodeSet Elements;
			int i;
			int j;
			short result = 1;
			if (Nodes == null)
			{
				return result;
			}
			int stop = Nodes.Length - 1;
			i = 0;
			if (i <= stop) /* ascending */
			{
				stop++;
				do
				{
					Elements = GetEncryptedDataElements(Nodes[i]);
					try
					{
						int stop1 = Elements.Count - 1;
						j = 0;
						if (j <= stop1) /* ascending */
						{
							stop1++;
							do
							{
								if ((int) Elements[j].NodeType == 1)
									FTransformedData = SBUtils.__Global.SBConcatArrays(FTransformedData, DecryptBinary((Elements[j] as SBXMLCore.TElXMLDOMElement)));
							}
							while (++j != stop1);
						}
					}
					finally
					{
						object tempObject1 = Elements;
						SBUtils.__Global.FreeAndNil(ref tempObject1);
						Elements = (SBXMLCore.TElXMLNodeSet)tempObject1;
					}
				}
				while (++i != stop);
			}
			return result;
		}

		public TElXMLBinaryDecryptionTransform()
		{
		}
	}
}
