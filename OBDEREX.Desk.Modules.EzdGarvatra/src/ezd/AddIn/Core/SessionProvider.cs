/*
 * SessionProvider holds the session in use for one lifetime scope, as registered by the startup
 * module. Disposing it only clears the reference and does not dispose the session.
 */
using OBDEREX.Desk.Common.Providers;
using OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW;
using OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW.Utils;
using System;
using ClientRAW = OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW;
using SESSIONRAW = OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW.Session;


namespace ezd.AddIn.Core
{
    public class SessionClick
    {
        public SessionClick()
        {

        }

        DateTime LastClick
        {
            set; get;
        }
    }

    public class SessionProvider : IDisposable
    {
        public void Dispose()
        {
            Session = null;
        }

        public ClientRAW.Session.SessionBase Session { set; get; }
    }
}
