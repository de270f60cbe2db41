/*
 * Each of the four methods first passes a media type to bu().t, "application/json" for a and b or
 * "application/xml" for c and d, and then hands both strings unchanged to f (for a and c) or to h
 * (for b and d).
 */
using System;
using static SBPortabilityUtils.__Global;
using static System.Runtime.CompilerServices.RuntimeHelpers;
using static System.Math;
using SBPortabilityUtils;
public partial class sbx200ek : sbx200bs
{
    public sbx200ek(object A_0, object A_1) : base (A_0, A_1)
    {
    }

    public override void a9()
    {
        base.a9();
    }

    public void a(string A_0, string A_1)
    {
        var self = this;
        self.bu().t("application/json");
        self.f(A_0, A_1);
    }

    public void b(string A_0, string A_1)
    {
        var self = this;
        self.bu().t("application/json");
        self.h(A_0, A_1);
    }

    public void c(string A_0, string A_1)
    {
        var self = this;
        self.bu().t("application/xml");
        self.f(A_0, A_1);
    }

    public void d(string A_0, string A_1)
    {
        var self = this;
        self.bu().t("application/xml");
        self.h(A_0, A_1);
    }

}
