/*
 * Declares the OAuth 2.0 grant types with explicit values 0 to 3; oauthAuthorizationCode is 0 and
 * so is the default.
 */
using System.Net.Sockets;
using SBUtils;

using SBOAuth2;
using SBConstants;
using SBHTTPSClient;
using SBJSON;
using SBCryptoProv;
using SBJWCrypto;
using SBRandom;
using SBCloudCommon;
using SBStrUtils;
using SBUtilConstants;
using SBConstants;
using SBJSON;
using SBOAuth2;

namespace SBOAuth2
{
	public enum TSBOAuth2GrantType
	{
		oauthAuthorizationCode = 0,
		oauthImplicit = 1,
		oauthResourceOwnerPassword = 2,
		oauthClientCredentials = 3
	}
}
