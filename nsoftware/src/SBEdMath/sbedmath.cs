/*
 * Curve448 building blocks: a Montgomery ladder over 56-byte strings, copy, identity and
 * conversion helpers for several Ed448 point forms, multiword scalar add, subtract and
 * multiply-accumulate primitives, constant-time table lookups and a comb scalar scheduler.
 * TElFixedBaseTable448 keeps one base point in affine, extensible and twisted extensible forms. On
 * first need, and under the global lock, it builds a signed comb table in twisted Niels form and a
 * table of repeated doublings, and GetInstance shares one such object.
 * SC448_ScheduleScalarForCombs reads the n, t and s stored by the comb build, so with an unbuilt
 * table it returns 0. A few Ed25519 helpers for sliding windows, limb storage and conditional
 * moves sit alongside.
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
using System;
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
namespace SBEdMath
{
public partial class __Global
{
/// <summary>
/// Multiplies the point whose u-coordinate is encoded in P by the clamped scalar N and writes the
/// 56-byte result to Q. It uses a Montgomery ladder: each loop pass does one combined differential
/// addition and doubling on the pairs x2:z2 and x3:z3, and x1 keeps the input coordinate that the
/// differential addition needs.
/// </summary>
internal static void CryptoScalarMultGeneric448(byte[] N, byte[] P, byte[] Q)
{
int i, j;
uint c, swap;
byte[] e = new byte[56];
TSBFieldElement448 x1, x2, z2, x3, z3, t0, t1;
byte zz;
x1 = new TSBFieldElement448();

x2 = new TSBFieldElement448();

z2 = new TSBFieldElement448();

x3 = new TSBFieldElement448();

z3 = new TSBFieldElement448();

t0 = new TSBFieldElement448();

t1 = new TSBFieldElement448();

// All three buffers must be exactly 56 bytes; a null buffer counts as length 0 and is rejected
// too.
if (((N)==(null)? 0: ((Array)N).Length)!=56 || ((P)==(null)? 0: ((Array)P).Length)!=56 || ((Q)==(null)? 0: ((Array)Q).Length)!=56)
{
throw new EZalreNoError("Incorrect parameter length");
}
// The scalar is copied so that clamping leaves the caller's N untouched.
for(i=0; i<=55; i++)
{
e[i]=N[i];
}
// Clamping clears the two low bits, so 0xFF becomes 0xFC and the scalar is a multiple of 4.
// Setting bit 7 of byte 55 fixes bit 447, the first bit the ladder reads.
e[0]=(byte)(e[0]&252);
e[55]=(byte)(e[55]|128);
FE448_FromBytes(ref x1, P);
FE448_One(ref x2);
FE448_Zero(ref z2);
FE448_Copy(ref x3, x1);
FE448_One(ref z3);
// swap holds the previous bit, so each pass swaps only when the current bit differs from it,
// rather than swapping in and back out.
swap=0;
for(j=447; j>=0; j--)
{
// Reads bit j of the little-endian scalar; for j = 447 this is byte 55 shifted right by 7.
c=(uint)e[(int)(j/8)]>>(j&7);
c&=1;
swap^=c;
// CondSwap runs for every bit, whether or not it swaps, so the sequence of field operations does
// not depend on the scalar.
FE448_CondSwap(ref x2, ref x3, swap);
FE448_CondSwap(ref z2, ref z3, swap);
swap=c;
FE448_Add(ref t0, x2, z2);
FE448_Sub(ref t1, x2, z2);
FE448_Sub(ref z2, x3, z3);
FE448_Mul(ref x2, t0, z2);
FE448_Add(ref z2, z3, x3);
FE448_Mul(ref x3, t1, z2);
FE448_Sub(ref z3, x2, x3);
FE448_Sq(ref z2, z3);
FE448_Mul(ref z3, x1, z2);
FE448_Add(ref z2, x2, x3);
FE448_Sq(ref x3, z2);
FE448_Sq(ref z2, t0);
FE448_Sq(ref t0, t1);
FE448_Mul(ref x2, z2, t0);
FE448_Sub(ref t1, z2, t0);
// At this point t1 is the difference of the two squares above; scaling it by the fixed word 39081
// and adding z2 gives the factor that completes the doubled point's z.
FE448_MulW(ref t0, t1, 39081);
FE448_Add(ref t0, t0, z2);
FE448_Mul(ref z2, t1, t0);
}
// Bit 0 was cleared by clamping, so swap is 0 here.
FE448_CondSwap(ref x2, ref x3, swap);
FE448_CondSwap(ref z2, ref z3, swap);
// Turns the projective x2:z2 into u = x2/z2 with a single inversion.
FE448_Invert(ref z2, z2);
FE448_Mul(ref x1, x2, z2);
FE448_ToBytes(Q, x1);
// All output bytes are ORed together so the check reads every byte. On an all-zero result the
// exception is thrown after Q already holds those zeros.
zz=0;
for(i=0; i<=55; i++)
{
zz|=Q[i];
}
if (zz==0)
{
throw new EZalreNoError("All-zero result should be aborted");
}
}

internal static void GE448_Affine_Copy(ref TSBGroupElement448_Affine b, TSBGroupElement448_Affine a)
{
FE448_Copy(ref b.X, a.X);
FE448_Copy(ref b.Y, a.Y);
}

internal static void GE448_Extensible_Copy(ref TSBGroupElement448_Extensible b, TSBGroupElement448_Extensible a)
{
FE448_Copy(ref b.X, a.X);
FE448_Copy(ref b.Y, a.Y);
FE448_Copy(ref b.Z, a.Z);
FE448_Copy(ref b.T, a.T);
FE448_Copy(ref b.U, a.U);
}

internal static void GE448_TwistedExtensible_Copy(ref TSBGroupElement448_TwistedExtensible b, TSBGroupElement448_TwistedExtensible a)
{
FE448_Copy(ref b.X, a.X);
FE448_Copy(ref b.Y, a.Y);
FE448_Copy(ref b.Z, a.Z);
FE448_Copy(ref b.T, a.T);
FE448_Copy(ref b.U, a.U);
}

internal static void GE448_TwistedNiels_Copy(ref TSBGroupElement448_TwistedNiels b, TSBGroupElement448_TwistedNiels a)
{
FE448_Copy(ref b.A, a.A);
FE448_Copy(ref b.B, a.B);
FE448_Copy(ref b.C, a.C);
}

/// <summary>
/// Copies the inner Niels triple, then the extra Z factor of the projective form.
/// </summary>
internal static void GE448_TwistedProjectiveNiels_Copy(ref TSBGroupElement448_TwistedProjectiveNiels b, TSBGroupElement448_TwistedProjectiveNiels a)
{
GE448_TwistedNiels_Copy(ref b.N, a.N);
FE448_Copy(ref b.Z, a.Z);
}

internal static void GE448_Extensible_Identity(ref TSBGroupElement448_Extensible a)
{
FE448_Zero(ref a.X);
FE448_One(ref a.Y);
FE448_One(ref a.Z);
FE448_Zero(ref a.T);
FE448_Zero(ref a.U);
}

/// <summary>
/// An all-zero triple is what the constant-time lookups return for an index outside the table.
/// </summary>
internal static void GE448_TwistedNiels_Zero(ref TSBGroupElement448_TwistedNiels n)
{
FE448_Zero(ref n.A);
FE448_Zero(ref n.B);
FE448_Zero(ref n.C);
}

internal static void GE448_TwistedProjectiveNiels_Zero(ref TSBGroupElement448_TwistedProjectiveNiels p)
{
GE448_TwistedNiels_Zero(ref p.N);
FE448_Zero(ref p.Z);
}

/// <summary>
/// Lifts an affine point by setting Z = 1 and starting T and U as copies of X and Y, so T·U equals
/// X·Y/Z.
/// </summary>
internal static void GE448_AffineToExtensible(ref TSBGroupElement448_Extensible b, TSBGroupElement448_Affine a)
{
FE448_Copy(ref b.X, a.X);
FE448_Copy(ref b.Y, a.Y);
FE448_One(ref b.Z);
FE448_Copy(ref b.T, a.X);
FE448_Copy(ref b.U, a.Y);
}

/// <summary>
/// Adds the Niels point e into d in place. d.X, d.Y and d.U serve as temporaries before they take
/// their final values, so these steps cannot be reordered.
/// </summary>
internal static void GE448_AddTwistedNielsToTwistedExtensible(ref TSBGroupElement448_TwistedExtensible d, TSBGroupElement448_TwistedNiels e)
{
TSBFieldElement448 a, b;
a = new TSBFieldElement448();

b = new TSBFieldElement448();

FE448_Sub(ref b, d.Y, d.X);
FE448_Mul(ref a, e.A, b);
FE448_Add(ref b, d.X, d.Y);
FE448_Mul(ref d.Y, e.B, b);
FE448_Mul(ref b, d.U, d.T);
FE448_Mul(ref d.X, e.C, b);
FE448_Add(ref d.U, a, d.Y);
FE448_Sub(ref d.T, d.Y, a);
FE448_Sub(ref d.Y, d.Z, d.X);
FE448_Add(ref a, d.X, d.Z);
FE448_Mul(ref d.Z, a, d.Y);
FE448_Mul(ref d.X, d.Y, d.T);
FE448_Mul(ref d.Y, a, d.U);
}

/// <summary>
/// Same steps as the addition above, but A and B trade places and Z+X and Z−X trade roles, which
/// adds the negated point. GE448_CondNegateTwistedNiels negates in the same way, by swapping A and
/// B and negating C.
/// </summary>
internal static void GE448_SubTwistedNielsFromTwistedExtensible(ref TSBGroupElement448_TwistedExtensible d, TSBGroupElement448_TwistedNiels e)
{
TSBFieldElement448 a, b;
a = new TSBFieldElement448();

b = new TSBFieldElement448();

FE448_Sub(ref b, d.Y, d.X);
FE448_Mul(ref a, e.B, b);
FE448_Add(ref b, d.X, d.Y);
FE448_Mul(ref d.Y, e.A, b);
FE448_Mul(ref b, d.U, d.T);
FE448_Mul(ref d.X, e.C, b);
FE448_Add(ref d.U, a, d.Y);
FE448_Sub(ref d.T, d.Y, a);
FE448_Add(ref d.Y, d.X, d.Z);
FE448_Sub(ref a, d.Z, d.X);
FE448_Mul(ref d.Z, a, d.Y);
FE448_Mul(ref d.X, d.Y, d.T);
FE448_Mul(ref d.Y, a, d.U);
}

/// <summary>
/// A projective Niels point carries an extra factor Z; folding it into e.Z first lets the plain
/// Niels subtraction run unchanged.
/// </summary>
internal static void GE448_SubTwistedPNielsFromTwistedExtensible(ref TSBGroupElement448_TwistedExtensible e, TSBGroupElement448_TwistedProjectiveNiels a)
{
TSBFieldElement448 tz;
tz = new TSBFieldElement448();

FE448_Mul(ref tz, e.Z, a.Z);
FE448_Copy(ref e.Z, tz);
GE448_SubTwistedNielsFromTwistedExtensible(ref e, a.N);
}

/// <summary>
/// X and Y become B−A and B+A scaled by Z, and Z becomes Z². T and U keep the unscaled B−A and B+A,
/// so T·U equals X·Y/Z.
/// </summary>
internal static void GE448_TwistedPNielsToTwistedExtensible(ref TSBGroupElement448_TwistedExtensible e, TSBGroupElement448_TwistedProjectiveNiels d)
{
FE448_Add(ref e.U, d.N.B, d.N.A);
FE448_Sub(ref e.T, d.N.B, d.N.A);
FE448_Mul(ref e.X, d.Z, e.T);
FE448_Mul(ref e.Y, d.Z, e.U);
FE448_Sq(ref e.Z, d.Z);
}

internal static void GE448_TwistedNielsToTwistedExtensible(ref TSBGroupElement448_TwistedExtensible e, TSBGroupElement448_TwistedNiels d)
{
FE448_Add(ref e.Y, d.B, d.A);
FE448_Sub(ref e.X, d.B, d.A);
FE448_One(ref e.Z);
FE448_Copy(ref e.T, e.X);
FE448_Copy(ref e.U, e.Y);
}

internal static void GE448_BasePoint(ref TSBGroupElement448_Affine BasePoint)
{
FE448_Copy(ref BasePoint.X, BASE_POINT448_X);
FE448_Copy(ref BasePoint.Y, BASE_POINT448_Y);
}

/// <summary>
/// Adds c into the low nwords words of a, least significant word first, and returns the final
/// carry. Example: a = {0xFFFFFFFF} and c = {1} leave a = {0} and return 1.
/// </summary>
internal static uint SC448_AddNrPacked(ref uint[] a, uint[] c, int nwords)
{
int i;
ulong accum = 0;
for(i=0; i<=nwords-1; i++)
{
accum+=a[i]+(ulong)c[i];
a[i]=(uint)accum;
accum>>=32;
}
return (uint)accum;
}

/// <summary>
/// Writes a minus (c AND mask) to outRes from outIdx on, with a and c read from index 0, so
/// nwords_c must not exceed nwords_a. A mask of 0 makes this a copy of a. The signed shift carries
/// a borrow of −1, so a = {0} and c = {1} write 0xFFFFFFFF and return 0xFFFFFFFF.
/// </summary>
internal static uint SC448_SubNrExtPacked(ref uint[] outRes, int outIdx, uint[] a, int nwords_a, uint[] c, int nwords_c, uint mask)
{
int i;
long accum = 0;
for(i=0; i<nwords_c; i++)
{
accum+=(long)a[i]-(c[i]&mask);
outRes[outIdx + i]=(uint)accum;
accum>>=32;
}
while (i<nwords_a)
{
accum+=a[i];
outRes[outIdx + i]=(uint)accum;
accum>>=32;
i++;
}
return (uint)accum;
}

/// <summary>
/// Adds mier·mand plus carry into accum from pos_accum on, ripples the carry through the rest of
/// nwords_accum words and returns what is left. A step cannot overflow: (2^32−1)² + 2·(2^32−1) is
/// exactly 2^64−1.
/// </summary>
internal static uint SC448_WideMac(ref uint[] accum, int pos_accum, int nwords_accum, uint[] mier, int nwords_mier, uint mand, uint carry)
{
int i = 0;
ulong acc = 0;
while (i<nwords_mier)
{
acc=(ulong)mand*mier[i];
acc+=accum[i+pos_accum];
acc+=carry;
accum[i+pos_accum]=(uint)acc;
carry=(uint)(acc>>32);
i++;
}
while (i<nwords_accum)
{
acc=(ulong)carry+accum[i+pos_accum];
accum[i+pos_accum]=(uint)acc;
carry=(uint)(acc>>32);
i++;
}
return carry;
}

/// <summary>
/// Sets up the shared group-order description once. PrimeLow's length is the ready flag, so it is
/// tested before taking the lock and again inside it, and PrimeLow is assigned after the other
/// fields.
/// </summary>
internal static void InitializeCurve448Order()
{
if (((G_Curve448_PrimeOrder.PrimeLow)==(null)? 0: ((Array)G_Curve448_PrimeOrder.PrimeLow).Length)==0)
{
SBUtils.__Global.AcquireGlobalLock();
try
{
if (((G_Curve448_PrimeOrder.PrimeLow)==(null)? 0: ((Array)G_Curve448_PrimeOrder.PrimeLow).Length)==0)
{
G_Curve448_PrimeOrder.WordsCount=(int)14;
G_Curve448_PrimeOrder.PrimeShift=30;
G_Curve448_PrimeOrder.LowWordsCount=((CURVE448_PRIME_ORDER_LOW)==(null)? 0: ((Array)CURVE448_PRIME_ORDER_LOW).Length);
G_Curve448_PrimeOrder.PrimeLow=CURVE448_PRIME_ORDER_LOW;
}
}
finally
{
SBUtils.__Global.ReleaseGlobalLock();
}
}
}

internal static void GE448_CondNegateTwistedNiels(ref TSBGroupElement448_TwistedNiels n, uint doNegate)
{
FE448_CondSwap(ref n.A, ref n.B, 0u-doNegate);
FE448_CondNeg(ref n.C, doNegate);
}

internal static void GE448_CondNegateTwistedPNiels(ref TSBGroupElement448_TwistedProjectiveNiels n, uint doNegate)
{
GE448_CondNegateTwistedNiels(ref n.N, doNegate);
}

/// <summary>
/// An index at or past nin yields a zero element instead of reading past the table. Every entry is
/// read and swapped in by mask, so neither the work nor the memory read depends on idx.
/// </summary>
internal static void GE448_ConstantTimeLookupTwistedPNiels(ref TSBGroupElement448_TwistedProjectiveNiels OutP, TSBGroupElement448_TwistedProjectiveNiels[] InP, int nin, int idx)
{
// t is a scratch copy, so a swap leaves the table entry untouched; whatever OutP held before a
// swap ends up in t and is dropped.
TSBGroupElement448_TwistedProjectiveNiels t = default(TSBGroupElement448_TwistedProjectiveNiels);
uint b;
GE448_TwistedProjectiveNiels_Zero(ref OutP);
for (int i=0; i<nin; i++)
{
// b is 1 when i equals idx, otherwise 0.
b=(uint)((i^idx)-1)>>31;
GE448_TwistedProjectiveNiels_Copy(ref t, InP[i]);
FE448_CondSwap(ref OutP.N.A, ref t.N.A, b);
FE448_CondSwap(ref OutP.N.B, ref t.N.B, b);
FE448_CondSwap(ref OutP.N.C, ref t.N.C, b);
FE448_CondSwap(ref OutP.Z, ref t.Z, b);
}
}

/// <summary>
/// inidx is the start of the sub-table inside InP. As above, every entry of the sub-table is read
/// and swapped in by mask, and an index at or past nin yields a zero element.
/// </summary>
internal static void GE448_ConstantTimeLookupTwistedNiels(ref TSBGroupElement448_TwistedNiels OutP, TSBGroupElement448_TwistedNiels[] InP, int inidx, int nin, int idx)
{
TSBGroupElement448_TwistedNiels t = default(TSBGroupElement448_TwistedNiels);
uint b;
GE448_TwistedNiels_Zero(ref OutP);
for (int i=0; i<nin; i++)
{
// Worked values: i = 3 and idx = 3 give 0 − 1 = 0xFFFFFFFF, whose top bit gives 1. i = 2 and idx =
// 3 give 0, and i = 5 and idx = 3 give 5, both yielding 0.
b=(uint)((i^idx)-1)>>31;
GE448_TwistedNiels_Copy(ref t, InP[inidx + i]);
FE448_CondSwap(ref OutP.A, ref t.A, b);
FE448_CondSwap(ref OutP.B, ref t.B, b);
FE448_CondSwap(ref OutP.C, ref t.C, b);
}
}

/// <summary>
/// Checks that the table's n·t·s bits cover nbits, copies the needed words, masks off bits from
/// nbits up and zero-pads to at least 14 words. It then recodes the scalar with the table's
/// adjustment words and returns 0xFFFFFFFF, or 0 when the check fails. For nbits = 446, full_words
/// is 14 and the top word keeps its low 30 bits (446 − 13·32).
/// </summary>
internal static uint SC448_ScheduleScalarForCombs(ref uint[] scalar2, uint[] scalar, int nbits, TElFixedBaseTable448 table)
{
int i, n, t, s, scalar_words, full_words;
uint[] extended_scalar = null;

n=table.FN;
t=table.FT;
s=table.FS;
if (!(n*t*s>=nbits && n>=1 && t>=1 && s>=1))
{
return 0;
}
full_words=(nbits+32-1)/32;
scalar_words=full_words;
if (scalar_words<14)
{
scalar_words=(int)14;
}
SBUtils.__Global.SetLength(ref extended_scalar, scalar_words);
for(i=0; i<full_words; i++)
{
extended_scalar[i]=scalar[i];
}
// When nbits is a multiple of 32 the last word is kept whole.
if (i>0 && nbits%32>0)
{
extended_scalar[i-1]=extended_scalar[i-1]&((1u<<nbits%32)-1);
}
while (i<scalar_words)
{
extended_scalar[i]=0;
i++;
}
SC448_ConvertToSignedWindowForm(ref scalar2, extended_scalar, scalar_words, table.FScalarAdjustments, 14);
return 0xffffffff;
}

/// <summary>
/// Recodes the 32-byte little-endian value a into 256 signed digits in r, with nonzero digits odd
/// and within −15..15. A nonzero digit absorbs a set bit up to 6 places later when the sum stays at
/// most 15; with bits 0 and 1 set, r[0] becomes 3 and r[1] becomes 0.
/// </summary>
private static void Slide(ref sbyte[] r, byte[] a)
{
int i, j, k;
for(i=0; i<=255; i++)
{
r[i]=(sbyte)(1 & (a[i>>3]>>(i&7)));
}
for(i=0; i<=255; i++)
{
if (r[i]!=0)
{
for(j=1; j<=6 && i+j<256; j++)
{
if (r[i+j]!=0)
{
if (r[i]+(r[i+j]<<j)<=15)
{
r[i]+=(sbyte)(r[i+j]<<j);
r[i+j]=0;
}
else
if (r[i]-(r[i+j]<<j)>=-15)
{
// Otherwise the later bit is subtracted, and a carry clears set digits from i+j upward until it
// sets the first zero. Example: r[0] = 15 with r[4] = 1 gives 31 = −1 + 32, so r[0] becomes −1,
// r[4] becomes 0 and r[5] is set if it was 0.
r[i]-=(sbyte)(r[i+j]<<j);
for(k=i+j; k<=255; k++)
{
if (r[k]==0)
{
r[k]=1;
break;
}
r[k]=0;
}
}
else
{
// When neither fits, the later bits are left to form their own digits.
break;
}
}
}
}
}
}

/// <summary>
/// Stores the low 7 bytes of Limb into a.s at Pos through Pos+6, least significant first; the top
/// byte is not stored. Limb 0x0102 writes 0x02, 0x01 and then five zeros.
/// </summary>
private static void StoreLimb(ref TScalarBytes a, ulong Limb, int Pos)
{
int i;
for(i=0; i<=6; i++)
{
a.s[Pos+i]=(byte)Limb;
Limb>>=8;
}
}

/// <summary>
/// All three coordinates use the same b, so t takes either all of u or none of it.
/// </summary>
private static void GE25519_CondMovPrecompPoint(ref TSBGroupElement25519_Precomp t, TSBGroupElement25519_Precomp u, int b)
{
FE25519_CondMov(ref t.YplusX, u.YplusX, b);
FE25519_CondMov(ref t.YminusX, u.YminusX, b);
FE25519_CondMov(ref t.xy2d, u.xy2d, b);
}

/// <summary>
/// Each table entry spans 3·10 positions, with its coordinates at offsets 0, 10 and 20, so entry 2
/// reads from 60, 70 and 80.
/// </summary>
private static void GE25519_CondMovPrecompFromTable(ref TSBGroupElement25519_Precomp t, int uPos, int b)
{
uPos=uPos*3*10;
FE25519_CondMovPrecomp(ref t.YplusX, uPos, b);
FE25519_CondMovPrecomp(ref t.YminusX, uPos+10, b);
FE25519_CondMovPrecomp(ref t.xy2d, uPos+20, b);
}

private struct TScalarBytes
{
public byte[] s;
}

}

}
namespace SBEdMath
{
/// <summary>
/// Holds one base point in three forms, plus tables for fixed-base multiplication that are built
/// under the global lock on first request. These are a signed comb table in affine twisted Niels
/// form, with its n, t and s and its adjustment words, and a table of repeated doublings.
/// </summary>
public class TElFixedBaseTable448 : TSBDisposableBase
{
protected internal TSBGroupElement448_Affine FBasePoint;

protected internal TSBGroupElement448_Extensible FExtBasePoint;

protected internal TSBGroupElement448_TwistedExtensible FTwExtBasePoint;

protected internal TSBGroupElement448_TwistedNiels[] FTwistedNielsTable;

/// <summary>
/// Two 14-word values filled by PrecomputeTwistedFixedBase and passed on when scalars are scheduled
/// for the combs.
/// </summary>
protected internal uint[] FScalarAdjustments;

protected internal TSBGroupElement448_TwistedNiels[] FWnaf;

/// <summary>
/// FN combs of FT teeth, with teeth spaced FS doublings apart; a value of 0 means the comb table is
/// not built yet.
/// </summary>
protected internal int FN;

protected internal int FT;

protected internal int FS;

protected internal TSBGroupElement448_Extensible[] FDoubleExtensibleTable;

/// <summary>
/// Builds the comb table with 8 combs of 4 teeth spaced 14 apart, which covers 8·4·14 = 448 bits,
/// enough for the 446 that the build requires.
/// </summary>
protected internal void RequireTwistedFixedBase()
{
if (((FTwistedNielsTable)==(null)? 0: ((Array)FTwistedNielsTable).Length)==0)
{
SBUtils.__Global.AcquireGlobalLock();
try
{
if (((FTwistedNielsTable)==(null)? 0: ((Array)FTwistedNielsTable).Length)==0)
{
PrecomputeTwistedFixedBase(8, 4, (int)14);
}
}
finally
{
SBUtils.__Global.ReleaseGlobalLock();
}
}
}

protected internal void RequireDoubleExtensibleTable()
{
if (((FDoubleExtensibleTable)==(null)? 0: ((Array)FDoubleExtensibleTable).Length)==0)
{
SBUtils.__Global.AcquireGlobalLock();
try
{
if (((FDoubleExtensibleTable)==(null)? 0: ((Array)FDoubleExtensibleTable).Length)==0)
{
PrecomputeDoubleExtensibleTable();
}
}
finally
{
SBUtils.__Global.ReleaseGlobalLock();
}
}
}

/// <summary>
/// Builds the signed comb table, or returns 0 when n·t·s does not reach 446.
/// </summary>
protected internal uint PrecomputeTwistedFixedBase(int n, int t, int s)
{
TSBGroupElement448_TwistedExtensible a, b;
TSBGroupElement448_TwistedProjectiveNiels pp;
TSBGroupElement448_TwistedProjectiveNiels[] ds;
TSBFieldElement448[] zs, zsinv;
TSBGroupElement448_TwistedNiels[] tnlist;
int i, j, k, tj, pos, pos2, scalars_words, nextra;
uint[] scalar = null;
TSBFieldElement448 t1;
a = new TSBGroupElement448_TwistedExtensible();

b = new TSBGroupElement448_TwistedExtensible();

pp = new TSBGroupElement448_TwistedProjectiveNiels();

t1 = new TSBFieldElement448();

if (!(n>=1 && t>=1 && s>=1 && n*t*s>=446))
{
return 0;
}
// The adjustment words need the group order, so it is set up first.
if (((__Global.G_Curve448_PrimeOrder.PrimeLow)==(null)? 0: ((Array)__Global.G_Curve448_PrimeOrder.PrimeLow).Length)==0)
{
__Global.InitializeCurve448Order();
}
FN=(int)n;
FT=(int)t;
FS=(int)s;
__Global.GE448_TwistedExtensible_Copy(ref a, FTwExtBasePoint);
ds=new TSBGroupElement448_TwistedProjectiveNiels[t-1];
zs=new TSBFieldElement448[n*(1<<(t-1))];
zsinv=new TSBFieldElement448[n*(1<<(t-1))];
tnlist=new TSBGroupElement448_TwistedNiels[n*(1<<(t-1))];
SBUtils.__Global.SetLength(ref FScalarAdjustments, 28);
// All-one words, with 2^((n·t·s) mod 32) added to the top word, are Barrett-reduced by the order.
// The result and a value derived from it fill the two 14-word halves of FScalarAdjustments.
scalars_words=(n*t*s)/32+1;
SBUtils.__Global.SetLength(ref scalar, scalars_words);
for(i=0; i<=scalars_words-1; i++)
{
scalar[i]=0xffffffff;
}
scalar[scalars_words-1]=scalar[scalars_words-1]+(1u<<(n*t*s)%32);
__Global.SC448_BarrettReduce(ref scalar, scalars_words, 0, __Global.G_Curve448_PrimeOrder);
// An odd reduced value goes to words 14–27 and the derived one to words 0–13; an even value goes
// the other way round.
nextra=14*(int)(scalar[0]&1);
pos2=14*(int)((~scalar[0])&1);
for(i=0; i<=14-1; i++)
{
FScalarAdjustments[nextra + i]=scalar[i];
}
// The derived value is the reduced value minus PrimeLow, with 2^PrimeShift then added to word
// WordsCount−1 of that half.
__Global.SC448_SubNrExtPacked(ref FScalarAdjustments, pos2, scalar, 14, __Global.G_Curve448_PrimeOrder.PrimeLow, __Global.G_Curve448_PrimeOrder.LowWordsCount, 0xffffffff);
if (__Global.G_Curve448_PrimeOrder.PrimeShift>0)
{
FScalarAdjustments[pos2+__Global.G_Curve448_PrimeOrder.WordsCount-1]+=1u<<(int)__Global.G_Curve448_PrimeOrder.PrimeShift;
}
// For comb i, b collects the sum of its tooth points, and a is doubled s times after each tooth.
// ds[j] keeps twice tooth j for the Gray-code walk below.
for(i=0; i<=n-1; i++)
{
for(j=0; j<=t-1; j++)
{
if (j>0)
{
__Global.GE448_TwistedExtensibleToTwistedPNiels(ref pp, a);
__Global.GE448_AddTwistedPNielsToTwistedExtensible(ref b, pp);
}
else
{
__Global.GE448_TwistedExtensible_Copy(ref b, a);
}
// No doublings are needed after the last tooth of the last comb.
if (j==t-1 && i==n-1)
{
break;
}
__Global.GE448_DoubleTwistedExtensible(ref a);
if (j<t-1)
{
// Only the first t−1 teeth get a ds entry, so the last tooth is never subtracted in the table.
__Global.GE448_TwistedExtensibleToTwistedPNiels(ref ds[j], a);
}
for(k=0; k<=s-2; k++)
{
__Global.GE448_DoubleTwistedExtensible(ref a);
}
}
// Walks the 2^(t−1) sign patterns in Gray-code order, so each step adds or subtracts one 2·tooth.
// A set bit k of pos means tooth k is subtracted, and the entry goes to the comb's last slot XOR
// pos. With t = 4 and i = 0, the all-plus pattern lands in slot 7 and the all-minus pattern in
// slot 0.
for(j=0; ; j++)
{
pos=j^(j>>1);
pos2=(((i+1)<<(t-1))-1)^pos;
__Global.GE448_TwistedExtensibleToTwistedPNiels(ref pp, b);
__Global.GE448_TwistedNiels_Copy(ref tnlist[pos2], pp.N);
__Global.FE448_Copy(ref zs[pos2], pp.Z);
if (j>=(1<<(t-1))-1)
{
break;
}
// tj isolates the one bit that changes in the next code, and k becomes its index; from pos 1 the
// next code is 3, so tj is 2 and k is 1.
tj=(j+1)^((j+1)>>1)^pos;
k=0;
while (tj>1)
{
tj=tj>>1;
k++;
}
// If tooth k is currently subtracted, adding 2·tooth k makes it added, and the reverse.
if ((pos&(1<<k))>0)
{
__Global.GE448_AddTwistedPNielsToTwistedExtensible(ref b, ds[k]);
}
else
{
__Global.GE448_SubTwistedPNielsFromTwistedExtensible(ref b, ds[k]);
}
}
}
// A single simultaneous inversion gives every Z inverse; each A, B and C is then divided by its Z
// and strongly reduced, leaving affine entries.
__Global.FE448_SimultaneousInvert(ref zsinv, zs, n*(1<<(t-1)));
for(i=0; i<=n*(1<<(t-1))-1; i++)
{
__Global.FE448_Mul(ref t1, tnlist[i].A, zsinv[i]);
__Global.FE448_StrongReduce(ref t1);
__Global.FE448_Copy(ref tnlist[i].A, t1);
__Global.FE448_Mul(ref t1, tnlist[i].B, zsinv[i]);
__Global.FE448_StrongReduce(ref t1);
__Global.FE448_Copy(ref tnlist[i].B, t1);
__Global.FE448_Mul(ref t1, tnlist[i].C, zsinv[i]);
__Global.FE448_StrongReduce(ref t1);
__Global.FE448_Copy(ref tnlist[i].C, t1);
}
// The table is published only after every entry is normalized, since its length is what
// RequireTwistedFixedBase tests outside the lock.
FTwistedNielsTable=tnlist;
// Returns the bitwise complement of FE448_IsZero on the first inverse.
return ~__Global.FE448_IsZero(zsinv[0]);
}

/// <summary>
/// table[i] holds the base point doubled i times, for i from 0 to 447; an existing table is kept.
/// </summary>
protected internal void PrecomputeDoubleExtensibleTable()
{
TSBGroupElement448_Extensible currentExt;
int i;
currentExt = new TSBGroupElement448_Extensible();

if (((FDoubleExtensibleTable)!=(null)? ((Array)FDoubleExtensibleTable).Length: 0)!=0)
{
return;
}
__Global.GE448_Extensible_Copy(ref currentExt, FExtBasePoint);
TSBGroupElement448_Extensible[] table = new TSBGroupElement448_Extensible[448];
__Global.GE448_Extensible_Copy(ref table[0], currentExt);
for(i=1; i<=((table)==(null)? 0: ((Array)table).Length)-1; i++)
{
__Global.GE448_DoubleExtensible(ref currentExt);
__Global.GE448_Extensible_Copy(ref table[i], currentExt);
}
FDoubleExtensibleTable=table;
}

/// <summary>
/// Both tables are left empty here and built on demand.
/// </summary>
public TElFixedBaseTable448(TSBGroupElement448_Affine BasePoint)
{
__Global.GE448_Affine_Copy(ref FBasePoint, BasePoint);
__Global.GE448_AffineToExtensible(ref FExtBasePoint, BasePoint);
__Global.GE448_TwistEven(ref FTwExtBasePoint, FExtBasePoint);
}

/// <summary>
/// Drops the table references and releases the adjustment words before the base cleanup.
/// </summary>
public override void Destroy()
{
FTwistedNielsTable=null;
FWnaf=null;
FDoubleExtensibleTable=null;
SBUtils.__Global.ReleaseArray(ref FScalarAdjustments);
base.Destroy();
}

/// <summary>
/// Creates the shared table for the standard base point under the global lock on first call,
/// registers it as a global object and returns the same instance afterwards.
/// </summary>
public static TElFixedBaseTable448 GetInstance()
{
TSBGroupElement448_Affine basePoint;

basePoint = new TSBGroupElement448_Affine();

if (__Global.G_FixedBaseTable448==null)
{
SBUtils.__Global.AcquireGlobalLock();
try
{
if (__Global.G_FixedBaseTable448==null)
{
__Global.GE448_BasePoint(ref basePoint);

__Global.G_FixedBaseTable448=new TElFixedBaseTable448(basePoint);

SBUtils.__Global.RegisterGlobalObject(__Global.G_FixedBaseTable448);
}
}
finally
{
SBUtils.__Global.ReleaseGlobalLock();
}
}
return __Global.G_FixedBaseTable448;
}

}

}
