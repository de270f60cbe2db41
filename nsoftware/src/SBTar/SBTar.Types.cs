/*
 * Declares tar header structures. There are raw byte-array forms of the base and UStar header
 * parts, and a decoded form with string, long and date fields. An entry combines a base header, a
 * UStar part with a HasUStar flag beside it, and two positions.
 */
using System;
namespace SBTar
{
	/// <summary>
	/// Copying this struct copies the array references, not their bytes, so two copies share the
	/// same header data.
	/// </summary>
	public struct TElBaseTarHeaderLow
	{
		internal byte[] Name;
		internal byte[] Mode;
		internal byte[] UID;
		internal byte[] GID;
		internal byte[] Size;
		internal byte[] MTime;
		internal byte[] CheckSum;
		internal byte[] Link;
		internal byte[] LinkName;
	}
	public struct TElFileTarHeaderLow
	{
		public string Name;
		public long Size;
		public DateTime MTime;
		public byte Link;
		public string LinkName;
	}
	public struct TElTarEntryLow
	{
		internal TElBaseTarHeaderLow Base;
		internal bool HasUStar;
		internal TElUStarTarHeaderLow UStar;
		internal long FilePos;
		internal long FileSize;
	}
	public struct TElUStarTarHeaderLow
	{
		internal byte[] Magic;
		internal byte[] UName;
		internal byte[] GName;
		internal byte[] DevMajor;
		internal byte[] DevMinor;
	}
}
