/// <summary>
/// Holds three sbx200t values, one sbx200ab, one sbx200ac, two ints, two flags and three helper
/// objects, and links the non-helper values to five in-memory certificate, CRL and OCSP stores.
/// Each sbx200t, sbx200ab or sbx200ac value is kept as a pair: a private buffer made in the
/// constructor, and a current reference that is either that buffer or null. The bv family hands
/// each buffer to its matching store through sbx200h3.a, and bw empties the stores. a(sbx200h5)
/// pushes every setting into another instance, and a9 releases everything before the base class
/// does.
/// </summary>
public class sbx200h5 : sbx200r {
    protected sbx200t cgx;
    protected sbx200t cgy;
    protected sbx200t cgz;
    protected sbx200t chb;
    protected sbx200t chc;
    protected sbx200t chd;
    protected sbx200ab che;
    protected sbx200ab chf;
    protected sbx200ac chg;
    protected sbx200ac chh;
    protected SBCustomCertStorage.TElMemoryCertStorage chi;
    protected SBCustomCertStorage.TElMemoryCertStorage chj;
    protected SBCustomCertStorage.TElMemoryCertStorage chk;
    protected SBCRLStorage.TElMemoryCRLStorage chl;
    protected SBOCSPStorage.TElOCSPResponseStorage chm;
    protected int chn;
    protected int cho;
    protected bool chp;
    protected bool chq;
    protected sbx200ad chr;
    protected sbx200ae chs;
    protected sbx200af cht;
    protected sbx200h8 chu;

    protected void c(sbx200t A_0)
    {
        // Setting the current reference again does nothing, so passing b7()'s result back in never
        // feeds cgz to itself. A non-null argument goes to cgz.a and cgz, not the argument,
        // becomes current; null clears cgz and leaves no current value. The same scheme is
        // repeated for chc/chd, che/chf, chg/chh and cgx/cgy.
        if (A_0 != chb) {
            if (A_0 != null) {
                cgz.a(A_0);
                chb = cgz;
            } else {
                cgz.Clear();
                chb = null;
            }
        }
    }

    protected void d(sbx200t A_0)
    {
        if (A_0 != chd) {
            if (A_0 != null) {
                chc.a(A_0);
                chd = chc;
            } else {
                chc.Clear();
                chd = null;
            }
        }
    }

    protected void a(sbx200ab A_0)
    {
        if (A_0 != chf) {
            if (A_0 != null) {
                che.a(A_0);
                chf = che;
            } else {
                che.Clear();
                chf = null;
            }
        }
    }

    protected void a(sbx200ac A_0)
    {
        if (A_0 != chh) {
            if (A_0 != null) {
                chg.a(A_0);
                chh = chg;
            } else {
                chg.Clear();
                chh = null;
            }
        }
    }

    protected void e(sbx200t A_0) {
        if (A_0 != cgy) {
            if (A_0 != null) {
                cgx.a(A_0);
                cgy = cgx;
            } else {
                cgx.Clear();
                cgy = null;
            }
        }
    }

    public sbx200h5() {
        cgx = new sbx200t();
        cgz = new sbx200t();
        chc = new sbx200t();
        che = new sbx200ab();
        chg = new sbx200ac();
        // Each current reference starts out pointing at its own buffer rather than null, so the
        // getters return these fresh buffers until a setter receives null.
        cgy = cgx;
        chb = cgz;
        chd = chc;
        chf = che;
        chh = chg;
        chi = new SBCustomCertStorage.TElMemoryCertStorage((SBBaseClasses.Component)null);
        chj = new SBCustomCertStorage.TElMemoryCertStorage((SBBaseClasses.Component)null);
        chk = new SBCustomCertStorage.TElMemoryCertStorage((SBBaseClasses.Component)null);
        chl = new SBCRLStorage.TElMemoryCRLStorage();
        chm = new SBOCSPStorage.TElOCSPResponseStorage();
        chn = 0;
        cho = 1;
        chp = false;
        chq = false;
        chr = new sbx200ad();
        chs = new sbx200ae();
        cht = new sbx200af();
        // chu is built from chs, chr and cht; a9 releases chu first and these three last.
        chu = new sbx200h8(chs, chr, cht);
    }

    /// <summary>
    /// Boxes the field as object, passes it by ref to sbx200hu.a, and casts back whatever that call
    /// leaves, so each field in a9 takes the value returned through the ref.
    /// </summary>
    private static T Release<T>(T value) where T : class {
        object instance = value;
        sbx200hu.a(ref instance);
        return (T)instance;
    }

    public override void a9() {
        chu = Release(chu);
        chi = Release(chi);
        chj = Release(chj);
        chk = Release(chk);
        chl = Release(chl);
        chm = Release(chm);
        cgx = Release(cgx);
        cgz = Release(cgz);
        chc = Release(chc);
        che = Release(che);
        chg = Release(chg);
        // These pointed at the buffers just released, or were null, so they are set to null
        // directly rather than passed to Release a second time.
        cgy = null;
        chb = null;
        chd = null;
        chf = null;
        chh = null;
        chr = Release(chr);
        chs = Release(chs);
        cht = Release(cht);
        base.a9();
    }

    /// <summary>
    /// Pushes this instance's settings into A_0 through A_0's own setters, so reference settings
    /// land in A_0's buffers and a null here becomes null there. A_0's three helper objects are
    /// kept, and each gets g called with this instance's matching helper.
    /// </summary>
    public void a(sbx200h5 A_0) {
        var source = this;
        A_0.f(source.b6());
        A_0.g(source.b7());
        A_0.h(source.b8());
        A_0.b(source.b9());
        A_0.b(source.ca());
        A_0.h(source.cb());
        A_0.i(source.cc());
        A_0.f(source.cd());
        A_0.g(source.ce());
        A_0.cf().g(source.cf());
        A_0.cg().g(source.cg());
        A_0.ch().g(source.ch());
    }

    /// <summary>
    /// Pairs each buffer with its store: cgx with chi, cgz with chj, chc with chk, che with chl,
    /// chg with chm. It uses the buffers, not the current references, so a setting set to null
    /// still passes its cleared buffer.
    /// </summary>
    public void bv() {
        sbx200h3.a(cgx, chi, true);
        sbx200h3.a(cgz, chj, true);
        sbx200h3.a(chc, chk, true);
        sbx200h3.a(che, chl, true);
        sbx200h3.a(chg, chm, true);
    }

    /// <summary>
    /// Empties all five stores; the buffers and current references are left as they are.
    /// </summary>
    public void bw() {
        chi.Clear();
        chj.Clear();
        chk.Clear();
        chl.Clear();
        chm.Clear();
    }

    /// <summary>
    /// bx, by and bz each repeat one step of bv, for the chk, chl and chm stores respectively.
    /// </summary>
    public void bx() {
        sbx200h3.a(chc, chk, true);
    }

    public void by() {
        sbx200h3.a(che, chl, true);
    }

    public void bz() {
        sbx200h3.a(chg, chm, true);
    }

    public SBCustomCertStorage.TElMemoryCertStorage b0() {
        return chi;
    }

    public SBCustomCertStorage.TElMemoryCertStorage b1() {
        return chj;
    }

    public SBCustomCertStorage.TElMemoryCertStorage b2() {
        return chk;
    }

    public SBCRLStorage.TElMemoryCRLStorage b3() {
        return chl;
    }

    public SBOCSPStorage.TElOCSPResponseStorage b4() {
        return chm;
    }

    public sbx200h8 b5() {
        return chu;
    }

    /// <summary>
    /// Returns the current reference, which is the internal buffer or null, never the object given
    /// to the setter.
    /// </summary>
    public sbx200t b6() {
        return cgy;
    }

    /// <summary>
    /// The public setters f, g and h for sbx200t, and the two b overloads, forward to the protected
    /// e, c, d and a methods.
    /// </summary>
    public void f(sbx200t A_0) {
        var self = this;
        self.e(A_0);
    }

    public sbx200t b7() {
        return chb;
    }

    public void g(sbx200t A_0) {
        var self = this;
        self.c(A_0);
    }

    public sbx200t b8() {
        return chd;
    }

    public void h(sbx200t A_0) {
        var self = this;
        self.d(A_0);
    }

    public sbx200ab b9() {
        return chf;
    }

    public void b(sbx200ab A_0) {
        var self = this;
        self.a(A_0);
    }

    public sbx200ac ca() {
        return chh;
    }

    public void b(sbx200ac A_0) {
        var self = this;
        self.a(A_0);
    }

    public int cb() {
        return chn;
    }

    /// <summary>
    /// Stored as given with no range check; a(sbx200h5) passes chn, cho and both flags on
    /// unchanged.
    /// </summary>
    public void h(int A_0) {
        chn = A_0;
    }

    public int cc() {
        return cho;
    }

    public void i(int A_0) {
        cho = A_0;
    }

    public bool cd() {
        return chp;
    }

    public void f(bool A_0) {
        chp = A_0;
    }

    public bool ce() {
        return chq;
    }

    public void g(bool A_0) {
        chq = A_0;
    }

    public sbx200ad cf() {
        return chr;
    }

    public sbx200ae cg() {
        return chs;
    }

    public sbx200af ch() {
        return cht;
    }
}
