/*
 * Converts tar header blocks between raw bytes and the field arrays of TElTarEntryLow, and also
 * formats and trims header values. FillItem must run first, because the conversion methods take
 * their copy lengths from the field sizes it sets, and those sizes match the fixed offsets the
 * methods use. The base fields span bytes 0 to 256 of their buffer and the UStar fields span bytes
 * 0 to 87 of theirs, each measured from the start of the array passed in. Dec2Oct builds
 * space-padded octal text, and TruncArray drops trailing zero bytes.
 */
using System;

using SBTypes;
using SBConstants;
using SBUtils;
using SBStrUtils;
using SBTarUtils;
using SBTarHelpers;
using SBBaseClasses;
using SBBaseStreams;
using static SBUtils.__Global;
using static SBStrUtils.__Global;

namespace SBTar {
public class __Global {

#region Global Subroutines

/// <summary>
/// Emits octal digits least significant first, prepending each one, then pads on the left with
/// spaces, not zeros, up to Len; it never truncates. Example: Dec 8 with Len 4 gives "0", then
/// "10", then "  10". Dec 0 skips the loop and yields Len spaces.
/// </summary>
internal static string Dec2Oct(long Dec, int Len) {
	string result;

	result = "";
	while (Dec != 0) {
		result = IntToStr(Dec % 8) + result;
		Dec = Dec >> 3;
	}

	while ((result == null ? 0 : result.Length) < Len)
		result = " " + result;

	return result;					
}

/// <summary>
/// Copies each field from its fixed offset in B, using the field's current length. With FillItem
/// sizes, B must therefore hold at least 257 bytes, because LinkName starts at 157 and is 100 bytes
/// long.
/// </summary>
internal static void  ByteToBaseHeader(byte[] B, ref TElBaseTarHeaderLow Base) { 
	SBMove(B, 0, Base.Name, 0, ((Base.Name as Array == null) ? 0 : Base.Name.Length)); 
	SBMove(B, 100, Base.Mode, 0, ((Base.Mode as Array == null) ? 0 : Base.Mode.Length));
	SBMove(B, 108, Base.UID, 0, (( Base.UID as Array == null) ? 0 : Base.UID.Length)); 
	SBMove(B, 116, Base.GID, 0, (( Base.GID as Array == null) ? 0 : Base.GID.Length));
	SBMove(B, 124, Base.Size, 0, (( Base.Size as Array == null) ? 0 : Base.Size.Length)); 
	SBMove(B, 136, Base.MTime, 0, (( Base.MTime as Array == null) ? 0 : Base.MTime.Length));
	SBMove(B, 148, Base.CheckSum, 0, (( Base.CheckSum as Array == null) ? 0 : Base.CheckSum.Length)); 
	SBMove(B, 156, Base.Link, 0, (( Base.Link as Array == null) ? 0 : Base.Link.Length)); 
	SBMove(B, 157, Base.LinkName, 0, ((Base.LinkName == null) ? 0 : Base.LinkName.Length));
}

/// <summary>
/// Does the reverse of ByteToBaseHeader: it places each field at the same offset in a new 257-byte
/// array, copying as many bytes as the field holds.
/// </summary>
internal static byte[] BaseHeaderToByte(TElBaseTarHeaderLow Base) { 
	byte[] result = null;
	
	SetLength(ref result, 257);
	SBMove(Base.Name, 0, result, 0, ((Base.Name == null) ? 0 : Base.Name.Length));
	SBMove(Base.Mode, 0, result, 100, ((Base.Mode as Array == null) ? 0 : Base.Mode.Length));
	SBMove(Base.UID, 0, result, 108, ((Base.UID as Array == null) ? 0 : Base.UID.Length));
	SBMove(Base.GID, 0, result, 116, ((Base.GID as Array == null) ? 0 : Base.GID.Length));
	SBMove(Base.Size, 0, result, 124, ((Base.Size as Array == null) ? 0 : Base.Size.Length));
	SBMove(Base.MTime, 0, result, 136, ((Base.MTime as Array == null) ? 0 : Base.MTime.Length));
	SBMove(Base.CheckSum, 0, result, 148, ((Base.CheckSum as Array == null) ? 0 : Base.CheckSum.Length));
	SBMove(Base.Link, 0, result, 156, ((Base.Link as Array == null) ? 0 : Base.Link.Length));
	SBMove(Base.LinkName, 0, result, 157, ((Base.LinkName == null) ? 0 : Base.LinkName.Length));		

	return result;
}

internal static void  ByteToUStarHeader( byte[] B,  ref TElUStarTarHeaderLow UStar) { 
	SBMove(B, 0, UStar.Magic, 0, ((UStar.Magic as Array == null) ? 0 : UStar.Magic.Length)); 
	SBMove(B, 8, UStar.UName, 0, ((UStar.UName as Array == null) ? 0 : UStar.UName.Length)); 
	SBMove(B, 40, UStar.GName, 0, ((UStar.GName as Array == null) ? 0 : UStar.GName.Length));
	SBMove(B, 72, UStar.DevMajor, 0, ((UStar.DevMajor as Array == null) ? 0 : UStar.DevMajor.Length));
	SBMove(B, 80, UStar.DevMinor, 0, ((UStar.DevMinor as Array == null) ? 0 : UStar.DevMinor.Length));
}

internal static byte[] UStarHeaderToByte(TElUStarTarHeaderLow UStar) { 
	byte[] result = null;

	SetLength(ref result, 88);
	SBMove(UStar.Magic, 0, result, 0, ((UStar.Magic as Array == null) ? 0 : UStar.Magic.Length));
	SBMove(UStar.UName, 0, result, 8, ((UStar.UName as Array == null) ? 0 : UStar.UName.Length));
	SBMove(UStar.GName, 0, result, 40, ((UStar.GName as Array == null) ? 0 : UStar.GName.Length));
	SBMove(UStar.DevMajor, 0, result, 72, ((UStar.DevMajor as Array == null) ? 0 : UStar.DevMajor.Length));
	SBMove(UStar.DevMinor, 0, result, 80, ((UStar.DevMinor as Array == null) ? 0 : UStar.DevMinor.Length));
	return result;
}

/// <summary>
/// Sizes every header field. The base sizes add up to 257 (100+8+8+8+12+12+8+1+100) and the UStar
/// sizes add up to 88, which are the buffer lengths the conversion methods use.
/// </summary>
internal static void  FillItem(ref TElTarEntryLow Item) { 
	SetLength(ref Item.Base.Name, 100);
	SetLength(ref Item.Base.Mode, 8);
	SetLength(ref Item.Base.UID, 8);
	SetLength(ref Item.Base.GID, 8);
	SetLength(ref Item.Base.Size, 12);
	SetLength(ref Item.Base.MTime, 12);
	SetLength(ref Item.Base.CheckSum, 8);
	SetLength(ref Item.Base.Link, 1);
	SetLength(ref Item.Base.LinkName, 100);
	SetLength(ref Item.UStar.Magic, 8);
	SetLength(ref Item.UStar.UName, 32);
	SetLength(ref Item.UStar.GName, 32);
	SetLength(ref Item.UStar.DevMajor, 8);
	SetLength(ref Item.UStar.DevMinor, 8);
}

internal static byte[] TruncArray(byte[] B) {
	int I;	
	byte[] result = null; 
	
	I = (B as Array == null) ? -1 : B.Length - 1;
	while ((I >= 0) && (B[I] == 0))
		I--;
	
	SetLength(ref result, I + 1);
	SBMove(B, 0, result, 0, I + 1);
	return result;
}
#endregion
}

#region Class EElTarErrorLow

internal class EElTarErrorLow : EZalreNoError
{
	public EElTarErrorLow(string AMessage) : base(AMessage)
	{
	}
}
#endregion
}
