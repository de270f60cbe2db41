/*
 * Runs the server side of a WebSocket connection on top of a TElSSLServer control. The constructor
 * puts the instance in server mode. Incoming messages are checked for masking before the base
 * class handles them. Sending and closing both go through GetServer, which requires the control to
 * be a TElSSLServer.
 */
using System;



using SBWebSocketCommon;

using SBValueStrCoding;

using SBUtils;

using SBCryptoProv;

using SBSSLConstants;

using SBSSLCommon;

using SBStrUtils;

using SBVCLUtils;



namespace SBWebSocketServer
{
  public class TElWebSocketServer : TElWebSocketBase
  {
    #region Protected Methods

    /// <summary>
    /// The constructor accepts any TElSSLClass and does not check its type, so a wrong control type
    /// only shows up at the first send or close.
    /// </summary>
    protected SBSSLServer.TElSSLServer GetServer()
    {
      SBSSLServer.TElSSLServer result;
      if (!(FControl is SBSSLServer.TElSSLServer))
        throw new SBWebSocketCommon.EElWebSocketException(((String)("Wrong control type. Must be an instance of TElSSLServer.")));
      result = (SBSSLServer.TElSSLServer)(FControl as SBSSLServer.TElSSLServer);
      return result;
    }

    protected override void ProcessMsg(TElWebSocketMessage Msg)
    {
      TElWebSocketServer __tempThis_0 = this;
      // Under RFC 6455 a client must mask every frame it sends to a server. An unmasked message
      // here ends the connection with close code 1002, protocol error, and the base class never
      // sees it.
      if ((__tempThis_0.Mode == SBWebSocketCommon.TWebSocketRole.wrServer) && (!Msg.Mask))
      {
        __tempThis_0.DoCloseConnection(false, 1002);
        return;
      }
      base.ProcessMsg(Msg);
    }

    protected override void IntDoSend(byte[] Buffer)
    {
      TElWebSocketServer __tempThis_0 = this;
      __tempThis_0.GetServer().SendData(Buffer);
    }

    protected override void IntCloseControl(bool Silent)
    {
      TElWebSocketServer __tempThis_0 = this;
      __tempThis_0.GetServer().Close(Silent);
    }

    #endregion


    #region Public Methods

    public TElWebSocketServer(SBSSLCommon.TElSSLClass Control) : base(Control)
    {
      TElWebSocketServer __tempThis_0 = this;
      // This mode is what makes ProcessMsg apply its masking rule to this instance.
      __tempThis_0.Mode = SBWebSocketCommon.TWebSocketRole.wrServer;
    }

    #endregion


    public new class MetaClass : SBWebSocketCommon.TElWebSocketBase.MetaClass
    {
      /// <summary>
      /// Built once by the static constructor. The protected constructor stops code outside the
      /// class hierarchy from creating more instances.
      /// </summary>
      public static readonly MetaClass Instance;

      protected MetaClass()
      {
      }

      static MetaClass()
      {
        Instance = new MetaClass();
      }
    }


  }

}
