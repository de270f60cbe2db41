/*
 * Keeps a PGP user's own copies of its signatures, together with a trust record and a read-only
 * flag. AddSignature is the single place where signatures are merged: one that matches an existing
 * entry by Compare updates that entry, and any other is stored as a copy. Update merges another
 * user's signatures through AddSignature, while Assign appends plain copies. Destroy frees every
 * signature before it releases the list and the trust object.
 */
using System;

using System.CodeDom.Compiler;
using SBPGPKeys;

namespace SBPGPKeys
{
    public partial class TElPGPCustomUser : SBBaseClasses.TSBDisposableBase
    {
		/// <summary>
		/// Created in the constructor and freed in Destroy; Update and Assign copy into it rather
		/// than replacing the instance.
		/// </summary>
		protected internal TElPGPTrust FTrust;
		
		/// <summary>
		/// When true, subclasses such as TElPGPUserID ignore property writes; Assign copies this
		/// flag from the source.
		/// </summary>
		protected internal bool FReadOnly;
		
        /// <summary>
        /// Gate for AddSignature: returning false makes AddSignature return -1 and store nothing.
        /// The base accepts every signature.
        /// </summary>
        protected internal virtual bool IsValidSignature(TElPGPSignature Signature)
        {
			bool result;
			result = true;
			return result;
        }
		
        protected internal void ClearLists()
        {
			TElPGPCustomUser _this = this;
			_this.ClearSignatures();
        }
		
        /// <summary>
        /// The base version never reports a match; subclasses supply the identity test.
        /// </summary>
        protected internal virtual bool Compare(TElPGPCustomUser Source)
        {
			bool result;
			result = false;
			return result;
        }
		
        protected internal virtual void Update(TElPGPCustomUser Source)
        {
			TElPGPCustomUser _this = this;
			int i;
			int stop__1;
			stop__1 = (int)(Source.FSignatures.Count - 1);
			i = 0;
			// The bound is raised by one so the do-while runs Count times; with no source
			// signatures the loop is skipped.
			if (i <= stop__1)
			{
				stop__1 = stop__1 + 1;
				do
				{
					// Going through AddSignature merges a source signature into a matching
					// existing one instead of duplicating it.
					_this.AddSignature(Source[i]);
					i = i + 1;
				}
				while (!(i == stop__1));
			}
			// Trust is copied only when the source's flags are non-zero, so an unset source trust
			// leaves this user's trust unchanged.
			if (Source.FTrust.FTrust.Flags != 0)
			{
				FTrust.Assign(Source.FTrust);
			}
        }
		
        protected internal int GetSignatureCount()
        {
			int result;
			result = FSignatures.Count;
			return result;
		}
		
		public TElPGPSignature GetSignatures(int Index)
		{
			TElPGPSignature result;
			// Out-of-range indexes, negative ones included, yield null rather than throwing.
			if (Index >= 0 && Index < FSignatures.Count)
				result = FSignatures[Index] as TElPGPSignature;
			else
				result = null;
			return result;
		}
			
        /// <summary>
        /// Create a new instance of the object
        /// </summary>
        public TElPGPCustomUser() : base()
        {
			FSignatures = new SBLists.TSBDisposableObjectList();
			FTrust = new TElPGPTrust();
			FReadOnly = false;
        }
		
        /// <summary>
        /// Destroy the object instance
        /// </summary>
        /// <remarks>
        /// Destroy is a destructor of the object, freeing all the allocated memory.
        /// </remarks>
        public override void Destroy()
        {
			TElPGPCustomUser _this = this;
			object tmpObj;
			// Each signature is freed and the list emptied before the list object itself is freed.
			_this.ClearLists();
			tmpObj = FSignatures;
			SBUtils.__Global.FreeAndNil(ref tmpObj);
			FSignatures = (SBLists.TSBDisposableObjectList)tmpObj;
			tmpObj = FTrust;
			SBUtils.__Global.FreeAndNil(ref tmpObj);
			FTrust = (TElPGPTrust)tmpObj;
			base.Destroy();
        }
		
        public virtual void Assign(TElPGPCustomUser Source)
        {
			// A null Source also fails this test, so it throws here instead of being dereferenced.
			if (!(Source is TElPGPCustomUser))
			{
				throw new SBPGPExceptions.EElPGPInvalidTypeCastException("Invalid type cast");
			}
			TElPGPSignature tempSign;
			int i;
			int stop__2;
			// Copies are appended after any signatures already held, because the existing list is
			// not cleared first.
			stop__2 = (int)(Source.FSignatures.Count - 1);
			i = 0;
			if (i <= stop__2)
			{
				stop__2 = stop__2 + 1;
				do
				{
					// Each entry is a fresh copy, so this user owns and later frees its own
					// signature objects.
					tempSign = new TElPGPSignature();
					tempSign.Assign(Source.FSignatures[i] as TElPGPSignature);
					FSignatures.Add(tempSign);
					i = i + 1;
				}
				while (!(i == stop__2));
			}
			tempSign = null;
			FTrust.Assign(Source.FTrust);
			FReadOnly = Source.FReadOnly;
        }
		
        public int AddSignature(TElPGPSignature Signature)
        {
			TElPGPCustomUser _this = this;
			int result;
			TElPGPSignature tempSign;
			int i;
			int stop__3;
			result = -1;
			if (IsValidSignature(Signature))
			{
				stop__3 = (int)(FSignatures.Count - 1);
				i = 0;
				if (i <= stop__3)
				{
					stop__3 = stop__3 + 1;
					do
					{
						// The first match wins: that entry is updated in place and its index
						// returned, so a match at position 2 returns 2 and the count stays the
						// same.
						if (Signature.Compare((_this)[i]))
						{
							(_this)[i].Update(Signature);
							result = i;
							return result;
						}
						i = i + 1;
					}
					while (!(i == stop__3));
				}
				// With no match a copy is stored, so the caller's object is never kept; the result
				// is the new index from Add.
				tempSign = new TElPGPSignature();
				tempSign.Assign(Signature);
				result = FSignatures.Add(tempSign);
				tempSign = null;
			}
			return result;
        }
		
        public void ClearSignatures()
        {
			int i;
			int stop__4;
			stop__4 = (int)(FSignatures.Count - 1);
			i = 0;
			if (i <= stop__4)
			{
				stop__4 = stop__4 + 1;
				do
				{
					(FSignatures[i] as TElPGPSignature).Free();
					i = i + 1;
				}
				while (!(i == stop__4));
			}
			FSignatures.Clear();
        }
		
		/// <summary>
		/// Exposed under the name Signatures; reads go through GetSignatures, so a bad index
		/// returns null.
		/// </summary>
		[System.Runtime.CompilerServices.IndexerName("Signatures")]
        public TElPGPSignature this[int Index]
        {
            get
            {
				TElPGPCustomUser _this = this;
                return _this.GetSignatures(Index);
            }
        }
		
        public int SignatureCount
        {
            get
            {
				TElPGPCustomUser _this = this;
                return _this.GetSignatureCount();
            }
        }
    }
	
}
