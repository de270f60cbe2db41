/*
 * A thread created suspended that drives a WebSocket client by polling its socket: while connected
 * and not terminated, it passes readable data to the client, otherwise sleeping 50 ms. On exit it
 * closes the client, keeps feeding data while the client is active and the socket connected, then
 * closes the socket.
 */
using SBSocket;
using SBThreading;
using SBWebSocketClient;
using System;
using System.Runtime.CompilerServices;
using System.Threading;

public class sbx200jt : TElThread
{
    private SBWebSocketClient.TElWebSocketClient FClient;
    private SBSocket.TElSocket FSocket;

    protected override void Execute()
    {
        try
        {
            while ((!Terminated) && FSocket.State == SBSocket.__Global_Enums.ESocketState.ssConnected)
            {
                try
                {
                    if (FSocket.CanReceive(0))
                    {
                        FClient.DataAvailable();
                    }
                    else
                    {
                        Thread.Sleep(50);
                    }
                }
                catch(Exception)
                {
                    // Any error while polling ends the loop, but shutdown still runs.
                    break;
                }
            }
            try
            {
                FClient.Close(false);
                while (FClient.Active && FSocket.State == SBSocket.__Global_Enums.ESocketState.ssConnected)
                {
                    FClient.DataAvailable();
                }
                FSocket.Close(false);
            }
            catch(Exception)
            {
            }
        }
        finally
        {
            // The field goes through an object local because a ref argument must be a variable of
            // exactly the parameter's type.
            object client = FClient;
            sbx200hu.a(ref client);
            FClient = (SBWebSocketClient.TElWebSocketClient)client;
        }
    }

    public sbx200jt(SBWebSocketClient.TElWebSocketClient client, SBSocket.TElSocket socket) : base(true)
    {
        FClient = client;
        FSocket = socket;
        FreeOnTerminate = true;
    }
}
