/*
 * Reports a trust evaluation's text, its result type and the native trust pointer.
 */
using System;

namespace SBAppleCertStorage
{
    public delegate void TElEvaluationResultEvent(object Sender, string res, SBAppleCommon.SB_SecTrustResultType resType, IntPtr trust);
}
