/*
 * Declares a decryption-key callback that returns a bool and may replace KeyData by ref.
 */
using System;
namespace SBXMLEnc
{
	public delegate bool TSBXMLDecryptKeyDataEvent(Object Sender, SBXMLCore.TElXMLDOMElement EncryptedData, SBXMLEnc.TElXMLDecryptor Decryptor, int PrevResult, ref SBXMLSec.TElXMLKeyInfoData KeyData);
}
