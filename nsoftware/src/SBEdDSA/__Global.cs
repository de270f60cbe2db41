namespace SBEdDSA
{
	using SBSHA3;
	using SBUtils;
	using SBHashFunction;
	using SBConstants;
	using SBCryptoProv;
	using SBBaseClasses;
	using SBRandom;

		public class __Global
		{
			/// <summary>
			/// Ed25519 signing: PrivateKey and PublicKey must each be 32 bytes and Signature at
			/// least 64. PublicKey is hashed as given and not checked against PrivateKey, so a
			/// mismatched pair yields a signature that will not verify.
			/// </summary>
			public static void Ed25519_Sign(byte[] Msg, int StartIndex, int Count, byte[] PublicKey, byte[] PrivateKey, byte[] Signature)
			{


				SBHashFunction.TElHashFunction _VarHash = null;
				SBEdMath.TSBGroupElement25519_P3 _VarR;
				byte[] _VarPrivateKeyHash;
				byte[] _VarRHash;
				byte[] _VarS;
				SBEdMath.TSBGroupElement25519_P3 _VarInitR = new SBEdMath.TSBGroupElement25519_P3();
		_VarR = _VarInitR;
				if ((((((PrivateKey != null) ? PrivateKey.Length : 0) != 32) || (((PublicKey != null) ? PublicKey.Length : 0) != 32)))) {
					throw new SBBaseClasses.EElBasicCryptoError("Bad key parameter length");
				}
				if ((((Signature == null) ? 0 : Signature.Length) < 64)) {
					throw new SBBaseClasses.EElBasicCryptoError("Bad signature parameter length");
				}
				_VarHash = new SBHashFunction.TElHashFunction(28934, (SBCryptoProv.TElCustomCryptoProvider)null);
				try {
					//1. Hash the 32-byte private key using SHA-512, storing the digest in a 64-octet large buffer, denoted  h.  Only the lower 32 bytes are used for generating the public key.
					_VarHash.Update(PrivateKey);
					_VarPrivateKeyHash = _VarHash.Finish();
					//2. Prune the buffer: The lowest three bits of the first octet are cleared, the highest bit of the last octet is cleared, and the second highest bit of the last octet is set.
					_VarPrivateKeyHash[0] = (byte)(_VarPrivateKeyHash[0] & 248);
					// Mask 63 clears the top two bits of byte 31 and OR 64 sets bit 6, so the
					// scalar is below 2^255 with bit 254 set. Mask 248 clears the low three bits,
					// making the scalar a multiple of 8.
					_VarPrivateKeyHash[31] = (byte)((byte)((_VarPrivateKeyHash[31] & 63) | 64));
					//3. Interpret the buffer as the little-endian integer, forming a secret scalar s.
					_VarHash.Reset();
					// Only the upper half of the 64-byte digest (bytes 32 to 63) is the nonce
					// prefix. The lower half is the scalar, so feeding it here would mix the
					// secret scalar into r.
					_VarHash.Update(_VarPrivateKeyHash, 32, 32);
					_VarHash.Update(Msg, StartIndex, Count);
					_VarRHash = _VarHash.Finish();
					// Reduces the 64-byte digest modulo the group order in place. The scalar
					// multiply and MulAdd below take this reduced value as r.
					SBEdMath.__Global.SC25519_Reduce(_VarRHash);
					SBEdMath.__Global.GE25519_ScalarMultFixedBase(ref _VarR, (_VarRHash));
					// The encoding of R is written straight into Signature[0..31]. The next hash
					// reads it back from there, so R must be stored before k is computed.
					SBEdMath.__Global.GE25519_P3_ToBytes(Signature, _VarR);
					_VarHash.Reset();
					_VarHash.Update(Signature, 0, 32);
					_VarHash.Update(PublicKey, 0, 32);
					_VarHash.Update(Msg, StartIndex, Count);
					_VarS = _VarHash.Finish();
					SBEdMath.__Global.SC25519_Reduce(_VarS);
					// Writes S = (r + k*s) mod L into Signature[32..63]. Only the low 32 bytes of
					// the pruned key hash act as s here.
					SBEdMath.__Global.SC25519_MulAdd(Signature, 32, _VarS, _VarPrivateKeyHash, _VarRHash);
				}
				finally
				{
					object _VarHashObj = _VarHash; SBUtils.__Global.FreeAndNil(ref _VarHashObj); _VarHash = (SBHashFunction.TElHashFunction)_VarHashObj;
				}
			}
			
			
			internal static readonly SBConstants.TByteArrayConst SB_ED25519_CTX_SEED = (SBConstants.TByteArrayConst)"SigEd25519 no Ed25519 collisions\x0";
			
			/// <summary>
			/// Ed25519ctx signing. Context must be 1 to 255 bytes, and every other input follows
			/// the same rules as Ed25519_Sign.
			/// </summary>
			public static void Ed25519ctx_Sign(byte[] Msg, int StartIndex, int Count, byte[] Context, byte[] PublicKey, byte[] PrivateKey, byte[] Signature)
			{


				SBHashFunction.TElHashFunction _VarHash = null;
				SBEdMath.TSBGroupElement25519_P3 _VarR;
				byte[] _VarPrivateKeyHash;
				byte[] _VarRHash;
				byte[] _VarS;
				byte[] _VarHashData;
				SBEdMath.TSBGroupElement25519_P3 _VarInitR = new SBEdMath.TSBGroupElement25519_P3();
		_VarR = _VarInitR;
				if ((((((PrivateKey != null) ? PrivateKey.Length : 0) != 32) || (((PublicKey != null) ? PublicKey.Length : 0) != 32)))) {
					throw new SBBaseClasses.EElBasicCryptoError("Bad key parameter length");
				}
				if ((((((Context == null) ? 0 : Context.Length) == 0) || (((Context == null) ? 0 : Context.Length) > 255))))
				{
					throw new SBBaseClasses.EElBasicCryptoError("Bad context parameter length");
				}
				if ((((Signature == null) ? 0 : Signature.Length) < 64)) {
					throw new SBBaseClasses.EElBasicCryptoError("Bad signature parameter length");
				}
				_VarHash = new SBHashFunction.TElHashFunction(28934, (SBCryptoProv.TElCustomCryptoProvider)null);
				try {
					//1. Hash the 32-byte private key using SHA-512, storing the digest in a 64-octet large buffer, denoted  h.  Only the lower 32 bytes are used for generating the public key.
					_VarHash.Update(PrivateKey);
					_VarPrivateKeyHash = _VarHash.Finish();
					//2. Prune the buffer: The lowest three bits of the first octet are cleared, the highest bit of the last octet is cleared, and the second highest bit of the last octet is set.
					_VarPrivateKeyHash[0] = (byte)(_VarPrivateKeyHash[0] & 248);
					_VarPrivateKeyHash[31] = (byte)((byte)((_VarPrivateKeyHash[31] & 63) | 64));
					//3. Interpret the buffer as the little-endian integer, forming a secret scalar s.
					//  r = H(dom2(F, C) || prefix || M)
					_VarHash.Reset();
					// Sign and verify must hash this prefix, the length byte and the context in
					// the same order, or no signature will verify.
					_VarHash.Update((byte[])SB_ED25519_CTX_SEED);
					// The context length is hashed as a single byte. The check above keeps it
					// between 1 and 255, so the byte cast cannot wrap.
					_VarHashData = SBUtils.__Global.GetByteArrayFromByte(((byte)((Context == null) ? 0 : Context.Length)));
					_VarHash.Update(_VarHashData);
					_VarHash.Update(Context);
					_VarHash.Update(_VarPrivateKeyHash, 32, 32);
					_VarHash.Update(Msg, StartIndex, Count);
					_VarRHash = _VarHash.Finish();
					SBEdMath.__Global.SC25519_Reduce(_VarRHash);
					SBEdMath.__Global.GE25519_ScalarMultFixedBase(ref _VarR, (_VarRHash));
					SBEdMath.__Global.GE25519_P3_ToBytes(Signature, _VarR);
					//  k = H(dom2(F, C) || R || A || M), S = r + k * s
					_VarHash.Reset();
					_VarHash.Update((byte[])SB_ED25519_CTX_SEED);
					// The same length byte and context as in the nonce hash are reused, so k is
					// bound to the same domain as r.
					_VarHash.Update(_VarHashData);
					_VarHash.Update(Context);
					_VarHash.Update(Signature, 0, 32);
					_VarHash.Update(PublicKey, 0, 32);
					_VarHash.Update(Msg, StartIndex, Count);
					_VarS = _VarHash.Finish();
					SBEdMath.__Global.SC25519_Reduce(_VarS);
					SBEdMath.__Global.SC25519_MulAdd(Signature, 32, _VarS, _VarPrivateKeyHash, _VarRHash);
				}
				finally
				{
					object _VarHashObj = _VarHash; SBUtils.__Global.FreeAndNil(ref _VarHashObj); _VarHash = (SBHashFunction.TElHashFunction)_VarHashObj;
				}
			}
			
			
			internal static readonly SBConstants.TByteArrayConst SB_ED25519_PH_SEED = (SBConstants.TByteArrayConst)"SigEd25519 no Ed25519 collisions\x1";
			
			/// <summary>
			/// Ed25519ph signing. Context may be null or 0 to 255 bytes. When MsgIsHash is true,
			/// Msg[StartIndex..] must hold exactly 64 bytes of prehash.
			/// </summary>
			public static void Ed25519ph_Sign(byte[] Msg, int StartIndex, int Count, bool MsgIsHash, byte[] Context, byte[] PublicKey, byte[] PrivateKey, byte[] Signature)
			{


				SBHashFunction.TElHashFunction _VarHash = null;
				SBEdMath.TSBGroupElement25519_P3 _VarR;
				byte[] _VarPrivateKeyHash;
				byte[] _VarRHash;
				byte[] _VarS;
				byte[] _VarHashData;
				byte[] _VarMsgHash = null;
				SBEdMath.TSBGroupElement25519_P3 _VarInitR = new SBEdMath.TSBGroupElement25519_P3();
		_VarR = _VarInitR;
				if ((((((PrivateKey != null) ? PrivateKey.Length : 0) != 32) || (((PublicKey != null) ? PublicKey.Length : 0) != 32)))) {
					throw new SBBaseClasses.EElBasicCryptoError("Bad key parameter length");
				}
				// An empty or null context is accepted here, unlike the ctx variant. With a null
				// context the length byte is 0 and nothing further is hashed for it.
				if ((((Context == null) ? 0 : Context.Length)) > 255)
				{
					throw new SBBaseClasses.EElBasicCryptoError("Bad context parameter length");
				}
				if ((((Signature == null) ? 0 : Signature.Length) < 64)) {
					throw new SBBaseClasses.EElBasicCryptoError("Bad signature parameter length");
				}
				_VarHash = new SBHashFunction.TElHashFunction(28934, (SBCryptoProv.TElCustomCryptoProvider)null);
				try {
					if (MsgIsHash)
					{
						// A caller-supplied prehash must be exactly 64 bytes, the same size the
						// internal hash produces in the else branch.
						if (Count != 64)
						{
							throw new SBBaseClasses.EElBasicCryptoError("Bad message hash length");
						}
						SBUtils.__Global.SetLength(ref _VarMsgHash, Count);
						SBUtils.__Global.SBMove(Msg, StartIndex, _VarMsgHash, 0, Count);
					}
					else
					{
						_VarHash.Update(Msg, StartIndex, Count);
						_VarMsgHash = _VarHash.Finish();
						// The hash object is shared, so it must be reset before it is reused for
						// the private key. Otherwise the message bytes would leak into h.
						_VarHash.Reset();
					}
					//1. Hash the 32-byte private key using SHA-512, storing the digest in a 64-octet large buffer, denoted  h.  Only the lower 32 bytes are used for generating the public key.
					_VarHash.Update(PrivateKey);
					_VarPrivateKeyHash = _VarHash.Finish();
					//2. Prune the buffer: The lowest three bits of the first octet are cleared, the highest bit of the last octet is cleared, and the second highest bit of the last octet is set.
					_VarPrivateKeyHash[0] = (byte)(_VarPrivateKeyHash[0] & 248);
					_VarPrivateKeyHash[31] = (byte)((byte)((_VarPrivateKeyHash[31] & 63) | 64));
					//3. Interpret the buffer as the little-endian integer, forming a secret scalar s.
					//  r = H(dom2(F, C) || prefix || PH(M))
					_VarHash.Reset();
					_VarHash.Update((byte[])SB_ED25519_PH_SEED);
					_VarHashData = SBUtils.__Global.GetByteArrayFromByte(((byte)((Context == null) ? 0 : Context.Length)));
					_VarHash.Update(_VarHashData);
					_VarHash.Update(Context);
					_VarHash.Update(_VarPrivateKeyHash, 32, 32);
					// The 64-byte prehash takes the place of the raw message in both hashes, so
					// the signature covers only the digest.
					_VarHash.Update(_VarMsgHash);
					_VarRHash = _VarHash.Finish();
					SBEdMath.__Global.SC25519_Reduce(_VarRHash);
					SBEdMath.__Global.GE25519_ScalarMultFixedBase(ref _VarR, (_VarRHash));
					SBEdMath.__Global.GE25519_P3_ToBytes(Signature, _VarR);
					//  k = H(dom2(F, C) || R || A || PH(M)), S = r + k * s
					_VarHash.Reset();
					_VarHash.Update((byte[])SB_ED25519_PH_SEED);
					_VarHash.Update(_VarHashData);
					_VarHash.Update(Context);
					_VarHash.Update(Signature, 0, 32);
					_VarHash.Update(PublicKey, 0, 32);
					_VarHash.Update(_VarMsgHash);
					_VarS = _VarHash.Finish();
					SBEdMath.__Global.SC25519_Reduce(_VarS);
					SBEdMath.__Global.SC25519_MulAdd(Signature, 32, _VarS, _VarPrivateKeyHash, _VarRHash);
				}
				finally
				{
					object _VarHashObj = _VarHash; SBUtils.__Global.FreeAndNil(ref _VarHashObj); _VarHash = (SBHashFunction.TElHashFunction)_VarHashObj;
				}
			}
			
			/// <summary>
			/// Returns false for a structurally invalid signature or key. Wrong buffer lengths
			/// throw instead.
			/// </summary>
			public static bool Ed25519_Verify(byte[] Msg, int StartIndex, int Count, byte[] PublicKey, byte[] Signature)
			{
				bool _VarResult = default(bool);


				SBHashFunction.TElHashFunction _VarHash = null;
				SBEdMath.TSBGroupElement25519_P3 _VarA;
				SBEdMath.TSBGroupElement25519_P2 _VarR;
				byte[] _VarSignatureR;
				byte[] _VarHashBytes = null;
				byte[] _VarRCheck = null;
				SBEdMath.TSBGroupElement25519_P3 _VarInitA = new SBEdMath.TSBGroupElement25519_P3();
		_VarA = _VarInitA;
				SBEdMath.TSBGroupElement25519_P2 _VarInitR = new SBEdMath.TSBGroupElement25519_P2();
		_VarR = _VarInitR;
				_VarSignatureR = null;
				if ((((PublicKey == null) ? 0 : PublicKey.Length) != 32)) {
					throw new SBBaseClasses.EElBasicCryptoError("Bad public key parameter length");
				}
				// Verify requires exactly 64 bytes, while sign accepts any buffer of at least 64
				// bytes and writes only the first 64.
				if ((((Signature == null) ? 0 : Signature.Length) != 64)) {
					throw new SBBaseClasses.EElBasicCryptoError("Bad signature parameter length");
				}
				_VarHash = new SBHashFunction.TElHashFunction(28934, (SBCryptoProv.TElCustomCryptoProvider)null);
				try {
					//The top three bits of S must be clear and the public key must decode as a point.
					if ((((Signature[63] & 224) != 0 || (!SBEdMath.__Global.GE25519_FromBytes_Negative_Vartime(ref _VarA, PublicKey)))))
					{
						_VarResult = false;
						return _VarResult;
					}
					SBUtils.__Global.SetLength(ref _VarSignatureR, 32);
					// Copies S (signature bytes 32..63) into its own 32-byte buffer for the double
					// scalar multiply.
					SBUtils.__Global.SBMove(Signature, 32, _VarSignatureR, 0, 32);
					_VarHash.Update(Signature, 0, 32);
					_VarHash.Update(PublicKey, 0, 32);
					_VarHash.Update(Msg, StartIndex, Count);
					_VarHashBytes = _VarHash.Finish();
					SBEdMath.__Global.SC25519_Reduce(_VarHashBytes);
					// Computes R' = [S]B - [k]A. The key decode takes the negated point, which is
					// where the minus sign comes from. Variable time is used because only public
					// values are involved.
					SBEdMath.__Global.GE25519_Double_ScalarMult_Vartime(ref _VarR, (_VarHashBytes), _VarA, _VarSignatureR);
					SBUtils.__Global.SetLength(ref _VarRCheck, 32);
					SBEdMath.__Global.GE25519_ToBytes(_VarRCheck, _VarR);
					// The signature is valid only when the 32-byte encoding of R' equals the R
					// stored in Signature[0..31] byte for byte.
					_VarResult = SBUtils.__Global.CompareMem(_VarRCheck, 0, Signature, (int)(0), (int)(32));
				}
				finally
				{
					object _VarHashObj = _VarHash; SBUtils.__Global.FreeAndNil(ref _VarHashObj); _VarHash = (SBHashFunction.TElHashFunction)_VarHashObj;
				}
				return _VarResult;
			}
			
			public static bool Ed25519ctx_Verify(byte[] Msg, int StartIndex, int Count, byte[] Context, byte[] PublicKey, byte[] Signature)
			{
				bool _VarResult = default(bool);


				SBHashFunction.TElHashFunction _VarHash = null;
				SBEdMath.TSBGroupElement25519_P3 _VarA;
				SBEdMath.TSBGroupElement25519_P2 _VarR;
				byte[] _VarSignatureR;
				byte[] _VarHashBytes = null;
				byte[] _VarRCheck = null;
				SBEdMath.TSBGroupElement25519_P3 _VarInitA = new SBEdMath.TSBGroupElement25519_P3();
		_VarA = _VarInitA;
				SBEdMath.TSBGroupElement25519_P2 _VarInitR = new SBEdMath.TSBGroupElement25519_P2();
		_VarR = _VarInitR;
				_VarSignatureR = null;
				if ((((PublicKey == null) ? 0 : PublicKey.Length) != 32)) {
					throw new SBBaseClasses.EElBasicCryptoError("Bad public key parameter length");
				}
				if ((((Signature == null) ? 0 : Signature.Length) != 64)) {
					throw new SBBaseClasses.EElBasicCryptoError("Bad signature parameter length");
				}
				// Same 1..255 context rule as Ed25519ctx_Sign. A signature made with a different
				// context or prefix fails the comparison.
				if ((((((Context == null) ? 0 : Context.Length) == 0) || (((Context == null) ? 0 : Context.Length) > 255))))
				{
					throw new SBBaseClasses.EElBasicCryptoError("Bad context parameter length");
				}
				_VarHash = new SBHashFunction.TElHashFunction(28934, (SBCryptoProv.TElCustomCryptoProvider)null);
				try {
					//The top three bits of S must be clear and the public key must decode as a point.
					if ((((Signature[63] & 224) != 0 || (!SBEdMath.__Global.GE25519_FromBytes_Negative_Vartime(ref _VarA, PublicKey)))))
					{
						_VarResult = false;
						return _VarResult;
					}
					SBUtils.__Global.SetLength(ref _VarSignatureR, 32);
					SBUtils.__Global.SBMove(Signature, 32, _VarSignatureR, 0, 32);
					_VarHash.Update((byte[])SB_ED25519_CTX_SEED);
					_VarHash.Update(SBUtils.__Global.GetByteArrayFromByte(((byte)((Context == null) ? 0 : Context.Length))));
					_VarHash.Update(Context);
					_VarHash.Update(Signature, 0, 32);
					_VarHash.Update(PublicKey, 0, 32);
					_VarHash.Update(Msg, StartIndex, Count);
					_VarHashBytes = _VarHash.Finish();
					SBEdMath.__Global.SC25519_Reduce(_VarHashBytes);
					SBEdMath.__Global.GE25519_Double_ScalarMult_Vartime(ref _VarR, (_VarHashBytes), _VarA, _VarSignatureR);
					SBUtils.__Global.SetLength(ref _VarRCheck, 32);
					SBEdMath.__Global.GE25519_ToBytes(_VarRCheck, _VarR);
					_VarResult = SBUtils.__Global.CompareMem(_VarRCheck, 0, Signature, (int)(0), (int)(32));
				}
				finally
				{
					object _VarHashObj = _VarHash; SBUtils.__Global.FreeAndNil(ref _VarHashObj); _VarHash = (SBHashFunction.TElHashFunction)_VarHashObj;
				}
				return _VarResult;
			}
			
			public static bool Ed25519ph_Verify(byte[] Msg, int StartIndex, int Count, bool MsgIsHash, byte[] Context, byte[] PublicKey, byte[] Signature)
			{
				bool _VarResult = default(bool);


				SBHashFunction.TElHashFunction _VarHash = null;
				SBEdMath.TSBGroupElement25519_P3 _VarA;
				SBEdMath.TSBGroupElement25519_P2 _VarR;
				byte[] _VarSignatureR;
				byte[] _VarHashBytes = null;
				byte[] _VarRCheck = null;
				byte[] _VarMsgHash = null;
				SBEdMath.TSBGroupElement25519_P3 _VarInitA = new SBEdMath.TSBGroupElement25519_P3();
		_VarA = _VarInitA;
				SBEdMath.TSBGroupElement25519_P2 _VarInitR = new SBEdMath.TSBGroupElement25519_P2();
		_VarR = _VarInitR;
				_VarSignatureR = null;
				// Preset so that every path below either throws or assigns a result.
				_VarResult = false;
				if ((((PublicKey == null) ? 0 : PublicKey.Length) != 32)) {
					throw new SBBaseClasses.EElBasicCryptoError("Bad public key parameter length");
				}
				if ((((Signature == null) ? 0 : Signature.Length) != 64)) {
					throw new SBBaseClasses.EElBasicCryptoError("Bad signature parameter length");
				}
				if ((((Context == null) ? 0 : Context.Length)) > 255)
				{
					throw new SBBaseClasses.EElBasicCryptoError("Bad context parameter length");
				}
				_VarHash = new SBHashFunction.TElHashFunction(28934, (SBCryptoProv.TElCustomCryptoProvider)null);
				try {
					// The top three bits of S must be clear and the public key must decode as a point.
					if ((((Signature[63] & 224) != 0 || (!SBEdMath.__Global.GE25519_FromBytes_Negative_Vartime(ref _VarA, PublicKey)))))
					{
						_VarResult = false;
						return _VarResult;
					}
					if (MsgIsHash)
					{
						// The length is checked after key decoding, so an undecodable key returns
						// false even when Count is wrong.
						if (Count != 64)
						{
							throw new SBBaseClasses.EElBasicCryptoError("Bad message hash length");
						}
						SBUtils.__Global.SetLength(ref _VarMsgHash, Count);
						SBUtils.__Global.SBMove(Msg, StartIndex, _VarMsgHash, 0, Count);
					}
					else
					{
						_VarHash.Update(Msg, StartIndex, Count);
						_VarMsgHash = _VarHash.Finish();
						_VarHash.Reset();
					}
					SBUtils.__Global.SetLength(ref _VarSignatureR, 32);
					SBUtils.__Global.SBMove(Signature, 32, _VarSignatureR, 0, 32);
					_VarHash.Update((byte[])SB_ED25519_PH_SEED);
					_VarHash.Update(SBUtils.__Global.GetByteArrayFromByte(((byte)((Context == null) ? 0 : Context.Length))));
					_VarHash.Update(Context);
					_VarHash.Update(Signature, 0, 32);
					_VarHash.Update(PublicKey, 0, 32);
					_VarHash.Update(_VarMsgHash);
					_VarHashBytes = _VarHash.Finish();
					SBEdMath.__Global.SC25519_Reduce(_VarHashBytes);
					SBEdMath.__Global.GE25519_Double_ScalarMult_Vartime(ref _VarR, (_VarHashBytes), _VarA, _VarSignatureR);
					SBUtils.__Global.SetLength(ref _VarRCheck, 32);
					SBEdMath.__Global.GE25519_ToBytes(_VarRCheck, _VarR);
					_VarResult = SBUtils.__Global.CompareMem(_VarRCheck, 0, Signature, (int)(0), (int)(32));
				}
				finally
				{
					object _VarHashObj = _VarHash; SBUtils.__Global.FreeAndNil(ref _VarHashObj); _VarHash = (SBHashFunction.TElHashFunction)_VarHashObj;
				}
				return _VarResult;
			}
			
			public static void Ed25519_DerivePublicFromPrivateKey(byte[] PrivateKey, byte[] PublicKey)
			{

				SBHashFunction.TElHashFunction _VarHash = null;
				SBEdMath.TSBGroupElement25519_P3 _VarA;
				byte[] _VarPrivateKeyHash;
				SBEdMath.TSBGroupElement25519_P3 _VarInitA = new SBEdMath.TSBGroupElement25519_P3();
		_VarA = _VarInitA;
				if ((((((PrivateKey != null) ? PrivateKey.Length : 0) != 32) || (((PublicKey != null) ? PublicKey.Length : 0) != 32)))) {
					throw new SBBaseClasses.EElBasicCryptoError("Bad key parameter length");
				}
				_VarHash = new SBHashFunction.TElHashFunction(28934, (SBCryptoProv.TElCustomCryptoProvider)null);
				try {
					_VarHash.Update(PrivateKey);
					_VarPrivateKeyHash = _VarHash.Finish();
					// Applies the same pruning as signing, so the derived key matches the scalar
					// used by Ed25519_Sign.
					_VarPrivateKeyHash[0] = (byte)(_VarPrivateKeyHash[0] & 248);
					_VarPrivateKeyHash[31] = (byte)((byte)((_VarPrivateKeyHash[31] & 63) | 64));
					// Only bytes 0..31 of the pruned hash are used as the scalar. The upper half
					// matters only as the nonce prefix.
					SBEdMath.__Global.GE25519_ScalarMultFixedBase(ref _VarA, (_VarPrivateKeyHash));
					SBEdMath.__Global.GE25519_P3_ToBytes(PublicKey, _VarA);
				}
				finally
				{
					object _VarHashObj = _VarHash; SBUtils.__Global.FreeAndNil(ref _VarHashObj); _VarHash = (SBHashFunction.TElHashFunction)_VarHashObj;
				}
			}
			
			public static void Ed25519_GenerateKeys(byte[] PublicKey, byte[] PrivateKey)
			{

				if ((((((PrivateKey != null) ? PrivateKey.Length : 0) != 32) || (((PublicKey != null) ? PublicKey.Length : 0) != 32)))) {
					throw new SBBaseClasses.EElBasicCryptoError("Bad key parameter length");
				}
				//1. Generate a random 32-byte private key ( d )
				SBRandom.__Global.SBRndGenerate(PrivateKey, 0, 32);
				// Both buffers were length-checked above, so the derive call's own check will
				// pass.
				Ed25519_DerivePublicFromPrivateKey(PrivateKey, PublicKey);
			}
			
			
			internal static readonly SBConstants.TByteArrayConst SB_ED448_SEED = (SBConstants.TByteArrayConst)"SigEd448\x0";
			
			/// <summary>
			/// Ed448 signing with an optional context of 0 to 255 bytes. Keys must be exactly 57
			/// bytes and Signature exactly 114.
			/// </summary>
			public static void Ed448_Sign(byte[] Msg, int StartIndex, int Count, byte[] Context, byte[] PublicKey, byte[] PrivateKey, byte[] Signature)
			{

				SBSHA3.TSHA3Context _VarHash = new SBSHA3.TSHA3Context();
				uint[] _VarK = null;
				uint[] _VarSecretScalar = null;
				uint[] _VarNonce = null;
				SBEdMath.TSBGroupElement448_Extensible _VarR = new SBEdMath.TSBGroupElement448_Extensible();
				byte[] _VarPrivateKeyHash;
				byte[] _VarRHash;
				byte[] _VarNBytes;
				byte[] _VarHashData;
				byte[] _VarMsgHash = null;
				if ((((((PrivateKey != null) ? PrivateKey.Length : 0) != 57) || (((PublicKey != null) ? PublicKey.Length : 0) != 57)))) {
					throw new SBBaseClasses.EElBasicCryptoError("Bad key parameter length");
				}
				if ((((Context == null) ? 0 : Context.Length)) > 255)
				{
					throw new SBBaseClasses.EElBasicCryptoError("Bad context parameter length");
				}
				if ((((Signature == null) ? 0 : Signature.Length) != 114)) {
					throw new SBBaseClasses.EElBasicCryptoError("Bad signature parameter length");
				}
				//1. Hash the private key, 57 bytes, using SHAKE256 to produce 114 bytes of output.  Parse the
				// 114-byte digest as a little-endian integer.
				SBSHA3.__Global.InitializeSHA3(ref _VarHash, 32);
				SBSHA3.__Global.HashSHA3(ref _VarHash, PrivateKey, 0, 57);
				_VarPrivateKeyHash = SBSHA3.__Global.FinalizeSHAKE(ref _VarHash, 114);
				//2. Prune the buffer: The two least significant bits of the first byte are
				// cleared and the highest bit of the second to last byte is set.
				_VarPrivateKeyHash[0] = (byte)(_VarPrivateKeyHash[0] & 252);
				_VarPrivateKeyHash[55] = (byte)(_VarPrivateKeyHash[55] | 128);
				//3. Interpret the buffer as the little-endian integer, forming a secret scalar s.
				SBUtils.__Global.SetLength(ref _VarSecretScalar, 14);
				// Only the first part of the 114-byte digest forms s. Bytes 57..113 serve as the
				// nonce prefix in the next hash.
				SBEdMath.__Global.SC448_BarrettDeserialize(ref _VarSecretScalar, _VarPrivateKeyHash);
				//5. Compute SHAKE-256(dom4(flag,context) || prefix || PH(M), 114), where prefix is the second half of
				// the hash digest of the private key from step 1, and flag, context are as above Interpret the 114-
				// octets as a little- end integer  r.
				SBSHA3.__Global.InitializeSHA3(ref _VarHash, 32);
				SBSHA3.__Global.HashSHA3(ref _VarHash, (byte[])SB_ED448_SEED, 0, (uint)SB_ED448_SEED.Length());
				// Context may be null or empty for Ed448. The length byte then reads 0 and the
				// context hash step adds nothing.
				_VarHashData = SBUtils.__Global.GetByteArrayFromByte(((byte)((Context == null) ? 0 : Context.Length)));
				SBSHA3.__Global.HashSHA3(ref _VarHash, _VarHashData, 0, (uint)((_VarHashData == null) ? 0 : _VarHashData.Length));
				SBSHA3.__Global.HashSHA3(ref _VarHash, Context, 0, (uint)((Context == null) ? 0 : Context.Length));
				// Offset 57 with length 57 hashes the second half of the digest as the prefix.
				SBSHA3.__Global.HashSHA3(ref _VarHash, _VarPrivateKeyHash, 57, 57);
				SBSHA3.__Global.HashSHA3(ref _VarHash, Msg, StartIndex, (uint)Count);
				_VarRHash = SBSHA3.__Global.FinalizeSHAKE(ref _VarHash, 114);
				SBUtils.__Global.SetLength(ref _VarNonce, 14);
				// The full 114-byte SHAKE output is reduced modulo the group order into 14 32-bit
				// words, giving 448 bits.
				SBEdMath.__Global.SC448_BarrettDeserializeAndReduce(ref _VarNonce, _VarRHash, (int)(((_VarRHash == null) ? 0 : _VarRHash.Length)));
				//6. Compute the point [r]B and encode it as 57 octets, giving the output  R, which is the first 57 octets.
				SBEdMath.__Global.GE448_ScalarMultFixedBase(ref _VarR, _VarNonce, SBEdMath.TElFixedBaseTable448.GetInstance());
				// R is written into Signature[0..56] before computing k, because the hash below
				// reads R back from there.
				SBEdMath.__Global.GE448_Extensible_ToBytes(Signature, _VarR);
				//7. Compute SHAKE256( dom4(flag,context) || R || A || PH(M), 114 ), and interpret it as little-endian
				// integer  k.
				SBSHA3.__Global.InitializeSHA3(ref _VarHash, 32);
				SBSHA3.__Global.HashSHA3(ref _VarHash, (byte[])SB_ED448_SEED, 0, (uint)SB_ED448_SEED.Length());
				SBSHA3.__Global.HashSHA3(ref _VarHash, _VarHashData, 0, (uint)((_VarHashData == null) ? 0 : _VarHashData.Length));
				SBSHA3.__Global.HashSHA3(ref _VarHash, Context, 0, (uint)((Context == null) ? 0 : Context.Length));
				SBSHA3.__Global.HashSHA3(ref _VarHash, Signature, 0, 57);
				SBSHA3.__Global.HashSHA3(ref _VarHash, PublicKey, 0, 57);
				SBSHA3.__Global.HashSHA3(ref _VarHash, Msg, StartIndex, (uint)Count);
				_VarNBytes = SBSHA3.__Global.FinalizeSHAKE(ref _VarHash, 114);
				SBUtils.__Global.SetLength(ref _VarK, 14);
				SBEdMath.__Global.SC448_BarrettDeserializeAndReduce(ref _VarK, _VarNBytes, (int)(((_VarNBytes == null) ? 0 : _VarNBytes.Length)));
				//8. Compute S = ( r + k * s ) mod L, and encode S as 57 octets in little-endian order, padding with
				// zeros if necessary.
				SBEdMath.__Global.SC448_BarrettMulOrMac(ref _VarNonce, 14, _VarK, 14, _VarSecretScalar, 14, uint.MaxValue);
				SBUtils.__Global.SetLength(ref _VarMsgHash, 56);
				SBEdMath.__Global.SC448_BarrettSerialize(ref _VarMsgHash, _VarNonce, 56);
				// S is serialized to 56 bytes and copied to Signature[57..112]. Byte 113 is set to
				// zero because S fits in 56 bytes, and verification rejects the signature if that
				// byte is non-zero.
				SBUtils.__Global.SBMove(_VarMsgHash, 0, Signature, (int)(57), (int)(56));
				Signature[113] = 0;
			}
			
			
			internal static readonly SBConstants.TByteArrayConst SB_ED448_PH_SEED = (SBConstants.TByteArrayConst)"SigEd448\x1";
			
			public static void Ed448ph_Sign(byte[] Msg, int StartIndex, int Count, bool MsgIsHash, byte[] Context, byte[] PublicKey, byte[] PrivateKey, byte[] Signature)
			{

				SBSHA3.TSHA3Context _VarHash = new SBSHA3.TSHA3Context();
				uint[] _VarK = null;
				uint[] _VarSecretScalar = null;
				uint[] _VarNonce = null;
				SBEdMath.TSBGroupElement448_Extensible _VarR = new SBEdMath.TSBGroupElement448_Extensible();
				byte[] _VarPrivateKeyHash;
				byte[] _VarRHash;
				byte[] _VarNBytes;
				byte[] _VarHashData;
				byte[] _VarSBytes = null;
				byte[] _VarMsgHash = null;
				if ((((((PrivateKey != null) ? PrivateKey.Length : 0) != 57) || (((PublicKey != null) ? PublicKey.Length : 0) != 57)))) {
					throw new SBBaseClasses.EElBasicCryptoError("Bad key parameter length");
				}
				if ((((Context == null) ? 0 : Context.Length)) > 255)
				{
					throw new SBBaseClasses.EElBasicCryptoError("Bad context parameter length");
				}
				if ((((Signature == null) ? 0 : Signature.Length) != 114)) {
					throw new SBBaseClasses.EElBasicCryptoError("Bad signature parameter length");
				}
				if (MsgIsHash)
				{
					if (Count != 64)
					{
						throw new SBBaseClasses.EElBasicCryptoError("Bad message hash length");
					}
					SBUtils.__Global.SetLength(ref _VarMsgHash, Count);
					SBUtils.__Global.SBMove(Msg, StartIndex, _VarMsgHash, 0, Count);
				}
				else
				{
					SBSHA3.__Global.InitializeSHA3(ref _VarHash, 32);
					SBSHA3.__Global.HashSHA3(ref _VarHash, Msg, StartIndex, (uint)Count);
					// The internal prehash is 64 bytes of SHAKE output, the same length required
					// when MsgIsHash supplies the digest.
					_VarMsgHash = SBSHA3.__Global.FinalizeSHAKE(ref _VarHash, 64);
				}
				//1. Hash the private key, 57 bytes, using SHAKE256 to produce 114 bytes of output.  Parse the
				// 114-byte digest as a little-endian integer.
				SBSHA3.__Global.InitializeSHA3(ref _VarHash, 32);
				SBSHA3.__Global.HashSHA3(ref _VarHash, PrivateKey, 0, 57);
				_VarPrivateKeyHash = SBSHA3.__Global.FinalizeSHAKE(ref _VarHash, 114);
				//2. Prune the buffer: The two least significant bits of the first byte are
				// cleared and the highest bit of the second to last byte is set.
				_VarPrivateKeyHash[0] = (byte)(_VarPrivateKeyHash[0] & 252);
				_VarPrivateKeyHash[55] = (byte)(_VarPrivateKeyHash[55] | 128);
				//3. Interpret the buffer as the little-endian integer, forming a secret scalar s.
				SBUtils.__Global.SetLength(ref _VarSecretScalar, 14);
				SBEdMath.__Global.SC448_BarrettDeserialize(ref _VarSecretScalar, _VarPrivateKeyHash);
				//5. Compute SHAKE-256(dom4(flag,context) || prefix || PH(M), 114), where prefix is the second half of
				// the hash digest of the private key from step 1, and flag, context are as above Interpret the 114-
				// octets as a little- end integer  r.
				SBSHA3.__Global.InitializeSHA3(ref _VarHash, 32);
				SBSHA3.__Global.HashSHA3(ref _VarHash, (byte[])SB_ED448_PH_SEED, 0, (uint)SB_ED448_PH_SEED.Length());
				_VarHashData = SBUtils.__Global.GetByteArrayFromByte(((byte)((Context == null) ? 0 : Context.Length)));
				SBSHA3.__Global.HashSHA3(ref _VarHash, _VarHashData, 0, (uint)((_VarHashData == null) ? 0 : _VarHashData.Length));
				SBSHA3.__Global.HashSHA3(ref _VarHash, Context, 0, (uint)((Context == null) ? 0 : Context.Length));
				SBSHA3.__Global.HashSHA3(ref _VarHash, _VarPrivateKeyHash, 57, 57);
				// The prehash is hashed in place of the message, in both the nonce hash and the k
				// hash.
				SBSHA3.__Global.HashSHA3(ref _VarHash, _VarMsgHash, 0, (uint)((_VarMsgHash == null) ? 0 : _VarMsgHash.Length));
				_VarRHash = SBSHA3.__Global.FinalizeSHAKE(ref _VarHash, 114);
				SBUtils.__Global.SetLength(ref _VarNonce, 14);
				SBEdMath.__Global.SC448_BarrettDeserializeAndReduce(ref _VarNonce, _VarRHash, (int)(((_VarRHash == null) ? 0 : _VarRHash.Length)));
				//6. Compute the point [r]B and encode it as 57 octets, giving the output  R, which is the first 57 octets.
				SBEdMath.__Global.GE448_ScalarMultFixedBase(ref _VarR, _VarNonce, SBEdMath.TElFixedBaseTable448.GetInstance());
				SBEdMath.__Global.GE448_Extensible_ToBytes(Signature, _VarR);
				//7. Compute SHAKE256( dom4(flag,context) || R || A || PH(M), 114 ), and interpret it as little-endian
				// integer  k.
				SBSHA3.__Global.InitializeSHA3(ref _VarHash, 32);
				SBSHA3.__Global.HashSHA3(ref _VarHash, (byte[])SB_ED448_PH_SEED, 0, (uint)SB_ED448_PH_SEED.Length());
				SBSHA3.__Global.HashSHA3(ref _VarHash, _VarHashData, 0, (uint)((_VarHashData == null) ? 0 : _VarHashData.Length));
				SBSHA3.__Global.HashSHA3(ref _VarHash, Context, 0, (uint)((Context == null) ? 0 : Context.Length));
				SBSHA3.__Global.HashSHA3(ref _VarHash, Signature, 0, 57);
				SBSHA3.__Global.HashSHA3(ref _VarHash, PublicKey, 0, 57);
				SBSHA3.__Global.HashSHA3(ref _VarHash, _VarMsgHash, 0, (uint)((_VarMsgHash == null) ? 0 : _VarMsgHash.Length));
				_VarNBytes = SBSHA3.__Global.FinalizeSHAKE(ref _VarHash, 114);
				SBUtils.__Global.SetLength(ref _VarK, 14);
				SBEdMath.__Global.SC448_BarrettDeserializeAndReduce(ref _VarK, _VarNBytes, (int)(((_VarNBytes == null) ? 0 : _VarNBytes.Length)));
				//8. Compute S = ( r + k * s ) mod L, and encode S as 57 octets in little-endian order, padding with
				// zeros if necessary.
				SBEdMath.__Global.SC448_BarrettMulOrMac(ref _VarNonce, 14, _VarK, 14, _VarSecretScalar, 14, uint.MaxValue);
				SBUtils.__Global.SetLength(ref _VarSBytes, 56);
				SBEdMath.__Global.SC448_BarrettSerialize(ref _VarSBytes, _VarNonce, 56);
				SBUtils.__Global.SBMove(_VarSBytes, 0, Signature, (int)(57), (int)(56));
				// Same layout as Ed448_Sign, so a plain Ed448 verifier and a prehash verifier
				// differ only in the prefix and the message input.
				Signature[113] = 0;
			}
			
			/// <summary>
			/// Returns false when the signature fails the checks or the equation. Wrong lengths or
			/// a context over 255 bytes throw.
			/// </summary>
			public static bool Ed448_Verify(byte[] Msg, int StartIndex, int Count, byte[] Context, byte[] PublicKey, byte[] Signature)
			{
				bool _VarResult = default(bool);

				SBSHA3.TSHA3Context _VarHash = new SBSHA3.TSHA3Context();
				SBEdMath.TSBGroupElement448_TwistedExtensible _VarPublicPointA = new SBEdMath.TSBGroupElement448_TwistedExtensible();
				SBEdMath.TSBGroupElement448_TwistedExtensible _VarLHS = new SBEdMath.TSBGroupElement448_TwistedExtensible();
				SBEdMath.TSBGroupElement448_TwistedExtensible _VarRHS = new SBEdMath.TSBGroupElement448_TwistedExtensible();
				SBEdMath.TSBGroupElement448_TwistedProjectiveNiels _VarRHSS = new SBEdMath.TSBGroupElement448_TwistedProjectiveNiels();
				SBEdMath.TSBGroupElement448_Extensible _VarPublicPubA = new SBEdMath.TSBGroupElement448_Extensible();
				SBEdMath.TSBGroupElement448_Extensible _VarR = new SBEdMath.TSBGroupElement448_Extensible();
				uint[] _VarRScalar = null;
				uint[] _VarS = null;
				uint[] _VarK = null;
				byte[] _VarSignaturePart = null;
				byte[] _VarNBytes = null;
				byte[] _VarMData;
				if ((((PublicKey == null) ? 0 : PublicKey.Length) != 57)) {
					throw new SBBaseClasses.EElBasicCryptoError("Bad public key parameter length");
				}
				if ((((Signature == null) ? 0 : Signature.Length) != 114)) {
					throw new SBBaseClasses.EElBasicCryptoError("Bad signature parameter length");
				}
				if ((((Context == null) ? 0 : Context.Length)) > 255)
				{
					throw new SBBaseClasses.EElBasicCryptoError("Bad context parameter length");
				}
				// The last byte of S must be zero, and A and R must decode as points.
				if ((((Signature[113] != 0) || ((!SBEdMath.__Global.GE448_Extensible_FromBytes(ref _VarPublicPubA, PublicKey) || (!SBEdMath.__Global.GE448_Extensible_FromBytes(ref _VarR, Signature)))))))
				{
					_VarResult = false;
					return _VarResult;
				}
				// Decode S from the second half of the signature.
				SBUtils.__Global.SetLength(ref _VarSignaturePart, 57);
				SBUtils.__Global.SBMove(Signature, 57, _VarSignaturePart, 0, 57);
				SBUtils.__Global.SetLength(ref _VarS, 14);
				// A zero return from deserialization is treated as an invalid S, and the signature
				// is rejected.
				if ((SBEdMath.__Global.SC448_BarrettDeserialize(ref _VarS, _VarSignaturePart) == 0))
				{
					_VarResult = false;
					return _VarResult;
				}
				//4. Compute SHAKE256(dom4(flag,context) || R || A || PH(M), 114).
				SBSHA3.__Global.InitializeSHA3(ref _VarHash, 32);
				SBSHA3.__Global.HashSHA3(ref _VarHash, (byte[])SB_ED448_SEED, 0, (uint)SB_ED448_SEED.Length());
				_VarMData = SBUtils.__Global.GetByteArrayFromByte(((byte)((Context == null) ? 0 : Context.Length)));
				SBSHA3.__Global.HashSHA3(ref _VarHash, _VarMData, 0, (uint)((_VarMData == null) ? 0 : _VarMData.Length));
				SBSHA3.__Global.HashSHA3(ref _VarHash, Context, 0, (uint)((Context == null) ? 0 : Context.Length));
				SBSHA3.__Global.HashSHA3(ref _VarHash, Signature, 0, 57);
				SBSHA3.__Global.HashSHA3(ref _VarHash, PublicKey, 0, 57);
				SBSHA3.__Global.HashSHA3(ref _VarHash, Msg, StartIndex, (uint)Count);
				_VarNBytes = SBSHA3.__Global.FinalizeSHAKE(ref _VarHash, 114);
				SBUtils.__Global.SetLength(ref _VarK, 14);
				SBEdMath.__Global.SC448_BarrettDeserializeAndReduce(ref _VarK, _VarNBytes, (int)(((_VarNBytes == null) ? 0 : _VarNBytes.Length)));
				//5. Check the group equation [S]B = R + [k]A on the twisted curve, doubling both sides.
				SBUtils.__Global.SetLength(ref _VarRScalar, 14);
				// The result is not used in the equation below.
				SBEdMath.__Global.SC448_BarrettDeserialize(ref _VarRScalar, Signature);
				// 448 is the bit count passed for S in the fixed-base multiply on the twisted
				// curve.
				SBEdMath.__Global.GE448_ScalarMultTwistedFixedBase(ref _VarLHS, (_VarS), 448, SBEdMath.TElFixedBaseTable448.GetInstance());
				// A and R are moved to the twisted curve before the arithmetic, so both sides of
				// the equation are compared in the same representation.
				SBEdMath.__Global.GE448_TwistEven(ref _VarPublicPointA, _VarPublicPubA);
				SBEdMath.__Global.GE448_ScalarMultTwisted(ref _VarPublicPointA, _VarK);
				SBEdMath.__Global.GE448_TwistEven(ref _VarRHS, _VarR);
				// R is converted to the Niels form required by the mixed addition on the next
				// call.
				SBEdMath.__Global.GE448_TwistedExtensibleToTwistedPNiels(ref _VarRHSS, _VarRHS);
				SBEdMath.__Global.GE448_AddTwistedPNielsToTwistedExtensible(ref _VarPublicPointA, _VarRHSS);
				// Both sides are doubled before the comparison, as the step comment states. The
				// sides must be doubled equally or equal points would compare unequal.
				SBEdMath.__Global.GE448_DoubleTwistedExtensible(ref _VarLHS);
				SBEdMath.__Global.GE448_DoubleTwistedExtensible(ref _VarPublicPointA);
				_VarResult = SBEdMath.__Global.GE448_EqualTwistedExtensible(_VarPublicPointA, _VarLHS);
				return _VarResult;
			}
			
			public static bool Ed448ph_Verify(byte[] Msg, int StartIndex, int Count, bool MsgIsHash, byte[] Context, byte[] PublicKey, byte[] Signature)
			{
				bool _VarResult = default(bool);

				SBSHA3.TSHA3Context _VarHash = new SBSHA3.TSHA3Context();
				SBEdMath.TSBGroupElement448_TwistedExtensible _VarPublicPointA = new SBEdMath.TSBGroupElement448_TwistedExtensible();
				SBEdMath.TSBGroupElement448_TwistedExtensible _VarLHS = new SBEdMath.TSBGroupElement448_TwistedExtensible();
				SBEdMath.TSBGroupElement448_TwistedExtensible _VarRHS = new SBEdMath.TSBGroupElement448_TwistedExtensible();
				SBEdMath.TSBGroupElement448_TwistedProjectiveNiels _VarRHSS = new SBEdMath.TSBGroupElement448_TwistedProjectiveNiels();
				SBEdMath.TSBGroupElement448_Extensible _VarPublicPubA = new SBEdMath.TSBGroupElement448_Extensible();
				SBEdMath.TSBGroupElement448_Extensible _VarR = new SBEdMath.TSBGroupElement448_Extensible();
				uint[] _VarRScalar = null;
				uint[] _VarS = null;
				uint[] _VarK = null;
				byte[] _VarSignaturePart = null;
				byte[] _VarNBytes = null;
				byte[] _VarMsgHash = null;
				byte[] _VarHashData;
				if ((((PublicKey == null) ? 0 : PublicKey.Length) != 57)) {
					throw new SBBaseClasses.EElBasicCryptoError("Bad public key parameter length");
				}
				if ((((Signature == null) ? 0 : Signature.Length) != 114)) {
					throw new SBBaseClasses.EElBasicCryptoError("Bad signature parameter length");
				}
				if ((((Context == null) ? 0 : Context.Length)) > 255)
				{
					throw new SBBaseClasses.EElBasicCryptoError("Bad context parameter length");
				}
				// The last byte of S must be zero, and A and R must decode as points.
				if ((((Signature[113] != 0) || ((!SBEdMath.__Global.GE448_Extensible_FromBytes(ref _VarPublicPubA, PublicKey) || (!SBEdMath.__Global.GE448_Extensible_FromBytes(ref _VarR, Signature)))))))
				{
					_VarResult = false;
					return _VarResult;
				}
				// Decode S from the second half of the signature.
				SBUtils.__Global.SetLength(ref _VarSignaturePart, 57);
				SBUtils.__Global.SBMove(Signature, 57, _VarSignaturePart, 0, 57);
				SBUtils.__Global.SetLength(ref _VarS, 14);
				if ((SBEdMath.__Global.SC448_BarrettDeserialize(ref _VarS, _VarSignaturePart) == 0))
				{
					_VarResult = false;
					return _VarResult;
				}
				// As in Ed25519ph_Verify, the prehash length is checked only after the point and S
				// checks, so a malformed signature returns false before a bad Count can throw.
				if (MsgIsHash)
				{
					if (Count != 64)
					{
						throw new SBBaseClasses.EElBasicCryptoError("Bad message hash length");
					}
					SBUtils.__Global.SetLength(ref _VarMsgHash, Count);
					SBUtils.__Global.SBMove(Msg, StartIndex, _VarMsgHash, 0, Count);
				}
				else
				{
					SBSHA3.__Global.InitializeSHA3(ref _VarHash, 32);
					SBSHA3.__Global.HashSHA3(ref _VarHash, Msg, StartIndex, (uint)Count);
					// The 64-byte SHAKE digest must match what Ed448ph_Sign computed for the same
					// message.
					_VarMsgHash = SBSHA3.__Global.FinalizeSHAKE(ref _VarHash, 64);
				}
				//4. Compute SHAKE256(dom4(flag,context) || R || A || PH(M), 114).
				SBSHA3.__Global.InitializeSHA3(ref _VarHash, 32);
				SBSHA3.__Global.HashSHA3(ref _VarHash, (byte[])SB_ED448_PH_SEED, 0, (uint)SB_ED448_PH_SEED.Length());
				_VarHashData = SBUtils.__Global.GetByteArrayFromByte(((byte)((Context == null) ? 0 : Context.Length)));
				SBSHA3.__Global.HashSHA3(ref _VarHash, _VarHashData, 0, (uint)((_VarHashData == null) ? 0 : _VarHashData.Length));
				SBSHA3.__Global.HashSHA3(ref _VarHash, Context, 0, (uint)((Context == null) ? 0 : Context.Length));
				SBSHA3.__Global.HashSHA3(ref _VarHash, Signature, 0, 57);
				SBSHA3.__Global.HashSHA3(ref _VarHash, PublicKey, 0, 57);
				SBSHA3.__Global.HashSHA3(ref _VarHash, _VarMsgHash, 0, (uint)((_VarMsgHash == null) ? 0 : _VarMsgHash.Length));
				_VarNBytes = SBSHA3.__Global.FinalizeSHAKE(ref _VarHash, 114);
				SBUtils.__Global.SetLength(ref _VarK, 14);
				SBEdMath.__Global.SC448_BarrettDeserializeAndReduce(ref _VarK, _VarNBytes, (int)(((_VarNBytes == null) ? 0 : _VarNBytes.Length)));
				//5. Check the group equation [S]B = R + [k]A on the twisted curve, doubling both sides.
				SBUtils.__Global.SetLength(ref _VarRScalar, 14);
				SBEdMath.__Global.SC448_BarrettDeserialize(ref _VarRScalar, Signature);
				SBEdMath.__Global.GE448_ScalarMultTwistedFixedBase(ref _VarLHS, (_VarS), 448, SBEdMath.TElFixedBaseTable448.GetInstance());
				SBEdMath.__Global.GE448_TwistEven(ref _VarPublicPointA, _VarPublicPubA);
				SBEdMath.__Global.GE448_ScalarMultTwisted(ref _VarPublicPointA, _VarK);
				SBEdMath.__Global.GE448_TwistEven(ref _VarRHS, _VarR);
				SBEdMath.__Global.GE448_TwistedExtensibleToTwistedPNiels(ref _VarRHSS, _VarRHS);
				SBEdMath.__Global.GE448_AddTwistedPNielsToTwistedExtensible(ref _VarPublicPointA, _VarRHSS);
				SBEdMath.__Global.GE448_DoubleTwistedExtensible(ref _VarLHS);
				SBEdMath.__Global.GE448_DoubleTwistedExtensible(ref _VarPublicPointA);
				_VarResult = SBEdMath.__Global.GE448_EqualTwistedExtensible(_VarPublicPointA, _VarLHS);
				return _VarResult;
			}
			
			/// <summary>
			/// Both buffers must be exactly 57 bytes. Only PublicKey is written.
			/// </summary>
			public static void Ed448_DerivePublicFromPrivateKey(byte[] PrivateKey, byte[] PublicKey)
			{

				SBSHA3.TSHA3Context _VarHash = new SBSHA3.TSHA3Context();
				SBEdMath.TSBGroupElement448_Extensible _VarR = new SBEdMath.TSBGroupElement448_Extensible();
				uint[] _VarSecretScalar = null;
				byte[] _VarPrivateKeyHash;
				if ((((((PrivateKey != null) ? PrivateKey.Length : 0) != 57) || (((PublicKey != null) ? PublicKey.Length : 0) != 57)))) {
					throw new SBBaseClasses.EElBasicCryptoError("Bad key parameter length");
				}
				//1. Hash the private key, 57 bytes, using SHAKE256 to produce 114 bytes of output.  Parse the
				// 114-byte digest as a little-endian integer.
				SBSHA3.__Global.InitializeSHA3(ref _VarHash, 32);
				SBSHA3.__Global.HashSHA3(ref _VarHash, PrivateKey, 0, 57);
				_VarPrivateKeyHash = SBSHA3.__Global.FinalizeSHAKE(ref _VarHash, 114);
				//2. Prune the buffer: The two least significant bits of the first byte are
				// cleared and the highest bit of the second to last byte is set.
				_VarPrivateKeyHash[0] = (byte)(_VarPrivateKeyHash[0] & 252);
				_VarPrivateKeyHash[55] = (byte)(_VarPrivateKeyHash[55] | 128);
				//3. Interpret the buffer as the little-endian integer, forming a secret scalar s.
				//4. Compute the point [s]B and encode it as 57 octets, giving the public key.
				SBUtils.__Global.SetLength(ref _VarSecretScalar, 14);
				SBEdMath.__Global.SC448_BarrettDeserialize(ref _VarSecretScalar, _VarPrivateKeyHash);
				// The public key is [s]B, using the same pruning and scalar decoding as signing,
				// so derived keys match the signer's A.
				SBEdMath.__Global.GE448_ScalarMultFixedBase(ref _VarR, _VarSecretScalar, SBEdMath.TElFixedBaseTable448.GetInstance());
				SBEdMath.__Global.GE448_Extensible_ToBytes(PublicKey, _VarR);
			}
			
			public static void Ed448_GenerateKeys(byte[] PublicKey, byte[] PrivateKey)
			{

				if ((((((PrivateKey != null) ? PrivateKey.Length : 0) != 57) || (((PublicKey != null) ? PublicKey.Length : 0) != 57)))) {
					throw new SBBaseClasses.EElBasicCryptoError("Bad key parameter length");
				}
				//1. Generate a random 57-byte private key ( d )
				SBRandom.__Global.SBRndGenerate(PrivateKey, 0, 57);
				Ed448_DerivePublicFromPrivateKey(PrivateKey, PublicKey);
			}
			
			
			/// <summary>
			/// Neither this constant nor the one below is referenced by the methods in this class.
			/// </summary>
			internal static readonly SBConstants.TByteArrayConst SB_GOLDILOCKS_DERIVEPK_SEED = (SBConstants.TByteArrayConst)"derivepk";
			internal static readonly SBConstants.TByteArrayConst SB_GOLDILOCKS_SIGNONCE_SEED = (SBConstants.TByteArrayConst)"signonce";
	}
}
