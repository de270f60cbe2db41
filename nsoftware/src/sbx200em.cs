/*
 * Extends sbx200by in three ways: it sets AllowCustomRequests while the TLS server is built, keeps
 * an sbx200el owner for requests with a custom method, and runs a hook with aju before the server
 * starts or stops. Requests whose method value is 8 go to that owner's FireCustomRequest instead
 * of the base request handler, and so do their custom method name and URL.
 */
using System;
using static SBPortabilityUtils.__Global;
using static SBSocket.__Global;
using static System.Runtime.CompilerServices.RuntimeHelpers;
using static System.Math;
using SBPortabilityUtils;
public partial class sbx200em : sbx200by
{
    protected override SBSSLServer.TElSimpleSSLServer h()
    {
    SBSSLServer.TElSimpleSSLServer sslServer =		 base.h();
            ajr.AllowCustomRequests = true;
            return sslServer;
    }

    protected override void i(object A_0, object A_1)
    {
        if (A_0 is sbx200el)
        {
            ajw = (sbx200el)A_0;
        }

    }

    protected override void ac()
    {
        base.ac();
    }

    protected override void w(object A_0, long A_1, SBHTTPSServer.TElHTTPServerRequestParams A_2, SBHTTPSServer.TElHTTPServerResponseParams A_3, ref bool A_4)
    {
        if (ajw != null && (int)A_2.Method == 8)
        {
            // The ref flag is wrapped by sbx200hu.a so the event handler can change it, then
            // unwrapped back into A_4. Without an sbx200el owner, every request goes to base.w.
            bool[] handled = sbx200hu.a(A_4);
            (ajw as sbx200el).FireCustomRequest(A_1, A_2.URL, A_2.CustomMethod, handled);
            A_4 = sbx200hu.a(handled);
        }
        else
        {
            base.w(A_0, A_1, A_2, A_3, ref A_4);
        }

    }

    public sbx200em(object A_0, object A_1) : base (A_0, A_1)
    {
    }

    public override void a9()
    {
        base.a9();
    }

    public override void j()
    {
        var self = this;
        // The hook receives aju before base.j runs, and k follows the same order for stopping.
        self.a(0, "CRESTServer.BeforeStartServer.HTTPSServer", (object)aju);
        base.j();
    }

    public override void k()
    {
        var self = this;
        self.a(0, "CRESTServer.BeforeStopServer.HTTPSServer", (object)aju);
        base.k();
    }

    public void a(long A_0, string A_1)
    {
        var self = this;
        self.b(A_0, A_1, "application/json");
    }

    public void b(long A_0, string A_1)
    {
        var self = this;
        self.b(A_0, A_1, "application/xml");
    }

}
