/*
 * Declares the LDAP client's bind authentication kind, simple or SASL, with autSimple as the
 * default 0.
 */
using System;
using System.Net.Sockets;
using SBUtils;

using SBUtils;
using SBLDAPSCore;
using SBTypes;
using SBConstants;
using SBCryptoProv;
using SBNLMProv;
using SBASN1;
using SBStrUtils;
using SBLDAPSClient;
using SBLDAPCLICommon;
using SBHMAC;
using SBHashFunction;
using SBQueue;
using SBASN1Tree;
using SBRDN;
using SBUtilConstants;
using SBWinsock;
using SBLDAPS;
using SBASN1P;
using SBSocket;
using SBTransportTunnel;

namespace SBLDAPSClient
{
	public enum TSBLDAPAuthenticationType
	{
		autSimple,
		autSASL
	}
	/// <summary>
	/// Gives a handler the search message and its ASN.1 filter tag to work on.
	/// </summary>
	public delegate void TSBLDAPCustomSearchFilterEvent(System.Object Sender, SBLDAPSCore.TElLDAPSearchMessage Msg, SBASN1Tree.TElASN1ConstrainedTag FilterTag);
}
