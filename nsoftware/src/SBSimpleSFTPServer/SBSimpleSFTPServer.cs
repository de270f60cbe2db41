/*
 * Declares one event that lets a handler supply the SFTP server object by ref.
 */
using System;
namespace SBSimpleSFTPServer
{
	public delegate void TSBSimpleSFTPServerGetServerObjectEvent(Object Sender, ref SBSftpServer.TElSFTPServer Server);
}
