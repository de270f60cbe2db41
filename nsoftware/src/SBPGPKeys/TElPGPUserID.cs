/*
 * Specializes the user record for a user-ID packet whose name lives in an owned
 * TElPGPUserIDEntity. Two user IDs count as the same when their names are equal, which is the test
 * the base class needs when merging users. Copying adds the packet on top of the base copy of
 * signatures and trust.
 */
using System;

using System.CodeDom.Compiler;
using SBPGPKeys;

namespace SBPGPKeys
{
    public class TElPGPUserID : TElPGPCustomUser
    {
		/// <summary>
		/// Created in the constructor and freed in Destroy before the base releases signatures and
		/// trust.
		/// </summary>
		protected internal SBPGPEntities.TElPGPUserIDEntity FPacket;
		
        protected internal override bool IsValidSignature(TElPGPSignature Signature)
        {
			bool result;
			result = true;
			return result;
        }
		
        protected internal override bool Compare(TElPGPCustomUser Source)
        {
			TElPGPUserID UserID = this;
			bool result;
			result = false;
			if (!(Source is TElPGPUserID))
			{
				return result;
			}
			// Ordinal, case-sensitive string equality, so "Name" and "name" do not match, while
			// two null names do.
			if ((Source as TElPGPUserID).Name == UserID.Name)
			{
				result = true;
			}
			return result;
        }
		
        protected internal string GetName()
        {
			string result;
			result = FPacket.Name;
			return result;
        }
		
        protected internal void SetName(String Name)
        {
			// Writes are dropped without any error while the user is read-only.
			if (!(FReadOnly))
			{
				FPacket.Name = Name;
			}
        }
		
        public TElPGPUserID() : base()
        {
			FPacket = new SBPGPEntities.TElPGPUserIDEntity();
        }
		
        public override void Destroy()
        {
			object tmpObj;
			tmpObj = FPacket;
			SBUtils.__Global.FreeAndNil(ref tmpObj);
			FPacket = (SBPGPEntities.TElPGPUserIDEntity)tmpObj;
			base.Destroy();
        }
		
        public override void Assign(TElPGPCustomUser Source)
        {
			// The base copy runs first, so for a source that is not a TElPGPUserID the signatures,
			// trust and read-only flag are already copied before the exception below.
			base.Assign(Source);
			if (!(Source is TElPGPUserID))
			{
				throw new SBPGPExceptions.EElPGPInvalidTypeCastException("Invalid type cast");
			}
			FPacket.Assign((object)((Source as TElPGPUserID).FPacket));
        }
		
        public String Name
        {
            get
            {
				TElPGPUserID _this = this;
                return _this.GetName();
            }
			
            set
            {
				TElPGPUserID _this = this;
				_this.SetName(value);
            }
        }
    }
	
}
