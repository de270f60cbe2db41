/*
 * Declares tar archive events; the error event lets a handler ask to continue through ref
 * TryContinue.
 */
using System;
namespace SBTarEntities
{
	public delegate void TSBTarArchiveErrorEvent(Object Sender, int ErrorCode, string ErrorMessage, ref bool TryContinue);
	public delegate void TSBTarFileHeaderLoadedEvent(Object Sender, TElTarFileHeader Header);
}
