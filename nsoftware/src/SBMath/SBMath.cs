/*
 * Declares the progress callback for math routines; it receives opaque Data and returns a bool to
 * its caller.
 */
using System;
using System.Net.Sockets;
using SBUtils;

using SBConstants;
using SBMath;
using SBTypes;
using SBUtilConstants;
using SBError;
using SBStrUtils;
using SBRandom;
using SBUtils;
using SBCryptoProv;

namespace SBMath
{
	public delegate bool TSBMathProgressFunc(System.Object Data);
}
