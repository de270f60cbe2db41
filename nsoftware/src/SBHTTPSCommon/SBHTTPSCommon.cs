/*
 * Shared HTTP types: an abstract SAML adapter base that gets request parameters or body bytes at
 * set points of an exchange. Also enums for gzip header parsing progress, authentication
 * mechanism, chunked-body state and request method.
 */
using System;
using System.Net.Sockets;
using SBUtils;

using SBTypes;
using SBConstants;
using SBUtilConstants;
using SBSocket;
using SBTransportTunnel;
using SBStrUtils;
using SBCryptoProv;
using SBCustomCrypto;
using SBASN1;
using SBHashFunction;
using SBCertificateValidator;
using SBChannel;
using SBHMAC;
using SBURI;
using SBJSON;
using SBHTTPCmn;
using SBSecureTransport;
using SBTransportClient;
using SBX509;
using SBNLMProv;
using SBWinsock;
using SBCompression;
using SBUtils;
using SBSimpleSymmetricCrypto;
using SBBase64;
using SBJWBase;
using SBJWCrypto;
using SBJOSE;

namespace SBHTTPSCommon
{
	/// <summary>
	/// Subclasses must implement all five abstract members, which take TElHTTPSClientParams, except
	/// HandleReadyData (raw bytes) and Reset (no input).
	/// </summary>
	public abstract class TElCustomSAMLAdapter : SBBaseClasses.TSBDisposableBase
	{
		public abstract void HandleDocumentEnd(TElHTTPSClientParams Param);
		public abstract void HandlePerformExchange(TElHTTPSClientParams Param);
		public abstract void HandleRedirection(TElHTTPSClientParams Param);
		public abstract void HandleReadyData(byte[] Buf);
		public abstract void Reset();
	}
	/// <summary>
	/// Explicit values rise from gzNone at 0 to gzAll at 9, so the point reached in a gzip header
	/// can be compared numerically.
	/// </summary>
	public enum TGZHeaderSkipped
	{
		gzNone = 0,
		gzMagic = 1,
		gzMethod = 2,
		gzFlags = 3,
		gzTimeXFlagsOSCode = 4,
		gzExtra = 5,
		gzFileName = 6,
		gzFileComment = 7,
		gzCRC = 8,
		gzAll = 9
	}
	public enum TSBHTTPAuthMechanism
	{
		hamUnknown = 0,
		hamBasic = 1,
		hamDigest = 2,
		hamOAuth2 = 3
	}
	/// <summary>
	/// chSize is 0, so a default-valued field starts in chSize.
	/// </summary>
	public enum TSBHTTPChunkState
	{
		chSize = 0,
		chLineFeed = 1,
		chData = 2,
		chHeader = 3
	}
	public delegate void TSBHTTPHeadersEvent(System.Object Sender, SBStringList.TElStringList Headers);
	public enum TSBHTTPMethod
	{
		hmGet = 0,
		hmPost = 1,
		hmHead = 2,
		hmOptions = 3,
		hmDelete = 4,
		hmTrace = 5,
		hmPut = 6,
		hmConnect = 7,
		hmCustom = 8
	}
}
