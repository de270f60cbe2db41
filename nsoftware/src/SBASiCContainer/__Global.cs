/*
 * Helpers for the container classes: choosing a signature method code for a certificate, and
 * wrapping a byte array in a readable memory stream.
 */
using System.IO;
using SBX509;

namespace SBASiCContainer
{
	public static partial class __Global
	{
		internal static short ChooseSignatureMethod(TElX509Certificate Certificate)
		{
			short
				Result;
			switch (Certificate.PublicKeyAlgorithm)
			{
				case 0:
				case 11:
				case 12:
				{
					Result = 2;
					break;
				}
				
				case 4:
				case 5:
				{
					Result = 0;
					break;
				}
				
				case 21:
				{
					Result = 7;
					break;
				}
				
				case 23:
				{
					Result = 8;
					break;
				}
				
				case 24:
				{
					Result = 9;
					break;
				}
				
				// Unlisted key algorithm codes get 2, the same result as codes 0, 11 and 12.
				default:
				{
					Result = 2;
					break;
				}
			}
			return Result;
		}
		
		internal static MemoryStream CreateMemoryStream(byte[] Data)
		{
			MemoryStream
				Result;
			Result = new MemoryStream();
			if (Data != null)
				Result.Write(Data, 0, Data.Length);
			// The stream is rewound so readers start at the first byte; null data gives an empty
			// stream.
			Result.Position = 0;
			return Result;
		}
	}
}
