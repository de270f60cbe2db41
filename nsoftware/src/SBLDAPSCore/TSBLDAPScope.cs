/*
 * Declares the search scope enum: the base entry alone, one level below it, or the whole subtree.
 * scBase is 0 and so is the default value.
 */
using System.Net.Sockets;
using SBUtils;

using SBUtils;
using SBLDAPSCore;
using SBTypes;
using SBConstants;
using SBCryptoProv;
using SBASN1;
using SBStrUtils;
using SBASN1Tree;
using SBSocket;
using SBUtilConstants;
using SBUniTypes;
using SBTransportTunnel;
using SBWinsock;
using SBCustomCrypto;
using SBHashFunction;
using SBEncoding;
using SBSimpleSymmetricCrypto;
using SBLDAPCLICommon;
using SBAES;
using SBDES;
using SBBlockCipher;
using SBRandom;
using SBChannel;
using SBHMAC;
using SBRDN;
using SBQueue;
using SBLDIF;
using System.Diagnostics.CodeAnalysis;
using SBRC2;

namespace SBLDAPSCore
{
	public enum TSBLDAPScope
	{
		scBase,
		scOneLevel,
		scSubTree
	}
}
