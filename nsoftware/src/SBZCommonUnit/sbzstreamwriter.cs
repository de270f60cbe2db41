/*
 * Declares the state record for a zlib-style stream: input and output buffers with indices, counts
 * and totals, a message, allocator callbacks, data type, a running Adler value and a deflate64
 * switch. __Global adds the version bytes, an adler32 overload, a byte allocator and unrolled
 * Adler-32 summing steps. ct_data_s is a two-integer struct whose fields share storage in pairs.
 */
using SBSnmpSec;
using SBXMLSec;
using SBPublicKeyCrypto;
using SBPKCS10;
using SBX509;
using SBPKCS8;
using SBTSP;
using SBOCSPCommon;
using SBOCSPClient;
using SBOCSPServer;
using SBUtils;
using SBConstants;
using SBHTTPConnectionServer;
using SBTOTP;
using SBAuthority;
using SBHMAC;
using SBDigengine;
using SBASN1;
using SBScottyCertificates;
using SBProtectedContent;
using SBHex;
using SBSymbolLoader;
using SBCrypto;
using SBAES;
using SBTOTPTypes;
using SBSCP;
using SBSocket;
using SBBaseClasses;
using SBConverter;
using System.Runtime.InteropServices;
using SBPEM;
using SBCustomCertStorage;
using SBKerberos;
using SBSCard;
using SBWinCertStorage;
using SBCRL;
using SBStdCertStorage;
using SBDSA;
using SBExtendedCertStorage;
using SBSPP;
using SBX509Crt;
using SBCertStorage;
using SBAsn1Tree;
using SBPOP3Client;
using SBMemoryCertStorage;
using SBRFC4086RandomGenerator;
using SBRandom;
using SBPGPKeys;
using SBSecretSharing;
using SBASNTags;
using SBECCommon;
using SBRC6;
using SBRSA;
using SBRC2;
using SBRFC6979;
using SBCL;
using SBCertEntities;
using SBFalcon;
using SBPKCS12;
using SBSFTPClient;
using SBRandomDataGenerators;
using SBAuthenticaionProvider;
using SBSSHCommon;
using SBSCardAttributes;
using SBSCardControls;
using SBRDN;
using SBRC5;
using SBHashFunction;
using SBCryptoProv;
using SBPGPMessage;
using SBCryptoTester;
using SBRC4;
using SBPGP;
using SBHTTP2Connection;
using SBSPPConfig;
using SBDigUtil;
using SBLDAP;
using SBHTTPClient;
using SBCustomCrypto;
using SBBlowfish;
using SBTwofish;
using SBGCM;
using SBVersionInfo;
using SBBase64;
using SBSerpent;
using SBDHUtil;
using SBSSH1Common;
using SBPrimalityTester;
using SBPGPKeyDecoder;
using SBAlgorithmIdentifier;
using SBNameConstraints;
using SBPEMKeyDecoder;
using SBGOSTR3410;
using SBSmartCard;
using SBAEAD;
using SBRandomGenerator;
using SBMD4;
using SBClientServer;
using SBZCommonUnit;
using SBInflateOutputStream;
using SBDeflateOutputStream;
using SBZStreamWriterCommons;
using SBMath;
using SBGstMath;
using SBECCurve;
using SBLDAPCommon;
using SBTimestampServer;
using SBTimestampClient;
using SBEdMath;
using RealSSLServer;
using GCMSiv;
using SBEC;
using SBProvOidUtils;
using SBAE;
using SBConfig;
using SBPUServer;
namespace SBZCommonUnit
{
public class TZStreamRec
{
public byte[] next_in;

public uint next_in_index;

public int avail_in;

public int total_in;

public byte[] next_out;

public uint next_out_index;

public int avail_out;

public int total_out;

public string msg;

public object @internal;

public TAlloc zalloc;

public TFree zfree;

public byte[] AppData;

public int data_type;

public uint adler;

public bool deflate64;

}

public partial class __Global
{
public static readonly byte[] ZLIB_VERSION = new byte[] {49, 46, 50, 46, 51};

public static readonly byte[] Z_NULL = new byte[0];

public static ptr_table_s[] table = new ptr_table_s[11];

/// <summary>
/// Returns the shared ZLIB_VERSION array itself, not a copy.
/// </summary>
public static byte[] zlibVersion()
{
byte[] result;
result=ZLIB_VERSION;
return result;
}

/// <summary>
/// Runs the checksum over buf from offset 0 for len bytes.
/// </summary>
public static uint adler32(uint adler, byte[] buf, uint len)
{
uint result;
result=adler32(adler, buf, 0, len);
return result;
}

/// <summary>
/// Returns Items·Size zeroed bytes and ignores AppData; the product is an int, so it must stay
/// within int range.
/// </summary>
public static byte[] zlibAllocMem(byte[] AppData, int Items, int Size)
{
byte[] result;
result=new byte[Items*Size];
return result;
}

public static void zlibFreeMem(byte[] AppData, byte[] Block)
{
SBUtils.__Global.SetLength(ref Block, 0);
}

/// <summary>
/// Adler-32 state: s1 sums the bytes and s2 sums the successive s1 values, reading buf relative to
/// bufIndex.
/// </summary>
private struct TAdlerSums
{
public uint s1;

public byte[] buf;

public int bufIndex;

public uint s2;

}

/// <summary>
/// Adds the 16 bytes from bufIndex through bufIndex+15 by splitting into 8-, 4-, 2- and 1-byte
/// steps. bufIndex is not advanced and no modulo is taken, so one call raises s1 by at most 16·255
/// = 4080.
/// </summary>
private static void AdlerDo16(ref TAdlerSums a)
{
AdlerDo8(ref a, 0);
AdlerDo8(ref a, 8);
}

private static void AdlerDo8(ref TAdlerSums a, byte i)
{
AdlerDo4(ref a, i);
AdlerDo4(ref a, (byte)(i+4));
}

private static void AdlerDo4(ref TAdlerSums a, byte i)
{
AdlerDo2(ref a, i);
AdlerDo2(ref a, (byte)(i+2));
}

private static void AdlerDo2(ref TAdlerSums a, byte i)
{
AdlerDo1(ref a, i);
AdlerDo1(ref a, (byte)(i+1));
}

/// <summary>
/// For bytes 3 and then 5, starting from s1 = 1 and s2 = 0, s1 becomes 4 and s2 4, then s1 9 and s2
/// 13.
/// </summary>
private static void AdlerDo1(ref TAdlerSums a, byte i)
{
a.s1=a.s1+a.buf[a.bufIndex + i];
a.s2=a.s2+a.s1;
}

}

/// <summary>
/// Freq and Code share offset 0, and Dad and Len share offset 4, so writing Code overwrites Freq.
/// </summary>
[StructLayout(LayoutKind.Explicit)]
public struct ct_data_s
{
[FieldOffset(0)]
public int Freq;

[FieldOffset(4)]
public int Dad;

[FieldOffset(0)]
public int Code;

[FieldOffset(4)]
public int Len;

/// <summary>
/// Setting Code and Len also sets what is read back as Freq and Dad.
/// </summary>
public ct_data_s(int Value1, int Value2) : this()
{
Code=Value1;Len=Value2;}

}

}
