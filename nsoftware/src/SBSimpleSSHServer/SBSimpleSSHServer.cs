/*
 * Declares connection events: a pre-accept check that may set Reject, and a notice carrying the
 * new session.
 */
using System;
namespace SBSimpleSSHServer
{
	public delegate void TSBSimpleSSHServerBeforeNewConnectionEvent(Object Sender, string RemoteIP, int RemotePort, ref bool Reject);
	public delegate void TSBSimpleSSHServerNewConnectionEvent(Object Sender, TElSimpleSSHServerSessionThread Session);
}
