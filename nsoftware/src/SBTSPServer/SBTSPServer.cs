/*
 * Declares hooks raised around signing; each one passes the signed CMS message object.
 */
using System;
namespace SBTSPServer
{
	public delegate void TSBTSPServerAfterSignEvent(Object Sender, SBCMS.TElSignedCMSMessage CMS);
	public delegate void TSBTSPServerBeforeSignEvent(Object Sender, SBCMS.TElSignedCMSMessage CMS);
}
