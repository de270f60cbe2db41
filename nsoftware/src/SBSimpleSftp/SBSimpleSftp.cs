/*
 * Defines two exception types for the simple SFTP client, both derived from the socket-client
 * error class. One takes a message, optionally with an error code and a single string or integer
 * format parameter, and passes every argument unchanged to the base constructor. The other takes
 * only a message.
 */
namespace SBSimpleSftp {

using SBSimpleSftpCommon;
using SBSftpCommon;
using SBSftpClient;
using SBSftpFileSystem;
using SBSSHKeyStorage;
using SBSocket;
using SBTypes;
using SBUtils;
using SBSocketClient;
using SBStringList;
using SBSSHKeyGen;
using SBSSHKeyUtils;
using SBConstants;
using SBBaseClasses;
using SBPGPKeys;
using SBX509;
using SBX509Extensions;
using SBCryptoProv;
using SBHashFunction;
using SBCustomCertStorage;
using SBInetUtils;

public class EElSimpleSFTPClientError : EElSocketClientError
{
	
	public EElSimpleSFTPClientError(string AMessage) : base(AMessage)
	{
	}
	
	public EElSimpleSFTPClientError(int AErrorCode, string AMessage) : base(AErrorCode, AMessage)
	{
	}
	
	public EElSimpleSFTPClientError(int AErrorCode, string AMessageFormat, string Param1) : base(AErrorCode, AMessageFormat, Param1)
	{
	}
	
	public EElSimpleSFTPClientError(int AErrorCode, string AMessageFormat, int Param1) : base(AErrorCode, AMessageFormat, Param1)
	{
	}
}

/// <summary>
/// Adds no members and differs from its base only by type, so catch blocks can tell it apart.
/// </summary>
public class EElInternalMultipleFileOperationCancellationException : EElSocketClientError
{
	
	public EElInternalMultipleFileOperationCancellationException(string AMessage) : base(AMessage)
	{
	}
}

}
