/*
 * Declares the event through which the OCSP server asks a handler for signing certificates,
 * returned in a ref storage parameter.
 */
using System;
using System.Net.Sockets;
using SBUtils;

using SBTypes;
using SBStrUtils;
using SBOCSPServer;
using SBWinsock;
using SBSocket;
using SBUtilConstants;
using SBOCSPCommon;
using SBCustomCertStorage;

namespace SBOCSPServer
{
	public delegate void TSBOCSPSigningCertificatesNeededEvent(System.Object Sender, ref SBCustomCertStorage.TElCustomCertStorage Certificates);
}
