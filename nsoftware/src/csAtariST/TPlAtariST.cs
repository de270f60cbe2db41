/*
 * Supplies a TPlASCII-based charset that differs from its base only in its alias, category and
 * description strings. A single MetaClass instance serves as its factory through @new, and the
 * static constructor hands that instance to RegisterCharset.
 */
using System;
using System.Runtime.CompilerServices;



namespace csAtariST
{
    public class TPlAtariST : SBChSConvBase.TPlASCII
    {
        new public class MetaClass : SBChSConvBase.TPlASCII.MetaClass
        {
            protected MetaClass() {}
            new public static readonly TPlAtariST.MetaClass Instance = new TPlAtariST.MetaClass();
            public override Object @new() { return new TPlAtariST(); }
        }

        static TPlAtariST()
        {
            // This runs on first construction of TPlAtariST, for example through
            // MetaClass.Instance.@new().
            SBChSConvBase.__Global.RegisterCharset(TPlAtariST.MetaClass.Instance);
        }

        protected internal override string GetAliases()
        {
            return "atarist,atari,x-atarist";
        }
        
        public override string GetCategory()
        {
            return "Western European";
        }
        
        public override string GetDescription()
        {
            return "AtariST";
        }
        
        public override string GetClassNameStr()
        {
            // A hard-coded literal, so renaming the class means updating it here too.
            return "TPlAtariST";
        }
        
	    public TPlAtariST() : base()
	    {
	    }
    }
}
