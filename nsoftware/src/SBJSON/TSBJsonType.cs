/*
 * Declares the JSON value kinds; jsonNull is 0 and so is the default.
 */
using System.Net.Sockets;
using SBUtils;

using SBTypes;
using SBStrUtils;
using SBUtilConstants;
using SBUtilConstants;
using SBConstants;
using SBJSON;
using SBUtils;

namespace SBJSON
{
	public enum TSBJsonType
	{
		jsonNull,
		jsonBoolean,
		jsonString,
		jsonNumber
	}
}
