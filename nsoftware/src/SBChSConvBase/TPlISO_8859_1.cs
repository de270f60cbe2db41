/*
 * Defines a charset that takes its behaviour from TPlASCII and adds only naming data: a
 * comma-separated alias list with no spaces, a category and a description. Its MetaClass keeps one
 * shared instance whose @new builds a fresh TPlISO_8859_1, and the static constructor passes that
 * instance to RegisterCharset.
 */
using System;
using System.Runtime.CompilerServices;



namespace SBChSConvBase
{
    public class TPlISO_8859_1 : TPlASCII
    {
        new public class MetaClass : TPlASCII.MetaClass
        {
            protected MetaClass() {}
            new public static readonly TPlISO_8859_1.MetaClass Instance = new TPlISO_8859_1.MetaClass();
            public override Object @new() { return new TPlISO_8859_1(); }
        }

        static TPlISO_8859_1()
        {
            // Runs when the first TPlISO_8859_1 is created; reading MetaClass.Instance alone does
            // not trigger it.
            SBChSConvBase.__Global.RegisterCharset(TPlISO_8859_1.MetaClass.Instance);
        }

        protected internal override string GetAliases()
        {
            return "iso-8859-1,CP819,IBM819,iso_8859-1,iso_8859-1:1987,iso8859-1,iso-ir-100,latin1,l1,csISOLatin1,x-ansi,28591";
        }
        
        public override string GetCategory()
        {
            return "Western European";
        }
        
        public override string GetDescription()
        {
            return "Western European (ISO-8859-1)";
        }
        
        public override string GetClassNameStr()
        {
            // This literal is hard-coded and will not follow a rename of the class.
            return "TPlISO_8859_1";
        }
        
	    public TPlISO_8859_1() : base()
	    {
	    }
    }
}
