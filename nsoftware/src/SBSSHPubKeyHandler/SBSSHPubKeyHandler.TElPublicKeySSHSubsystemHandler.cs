/*
 * Runs a public key server over an SSH subsystem channel. Initialize creates a default
 * TElSSHPublicKeyServer if none is set, wires its OnReceive and OnSend callbacks to the channel's
 * ReceiveData and SendData, and opens it. Execute polls for input and hands each arrival to the
 * server, which pulls the bytes back through PubKeyServerReceive. NFinalize closes the server
 * before the base class finalizes.
 */
namespace SBSSHPubKeyHandler
{
	using System;

	using SBSSHHandlers;
	using SBSocket;

	using SBSSHCommon;
	using SBSSHPubKeyCommon;
	using SBSSHPubKeyServer;

	public class TElPublicKeySSHSubsystemHandler : TElCustomSSHSubsystemHandler
	{
		protected TElSSHPublicKeyServer FServer;

		private void PubKeyServerReceive(object Sender, ref byte[] Buffer, int MaxSize, ref int Written)
		{
			// Data is always placed at offset 0 of Buffer, and Written carries the count that
			// ReceiveData returns.
			Written = ReceiveData(ref Buffer, 0, MaxSize);
		}

		private void PubKeyServerSend(object Sender, byte[] Buffer, int Offset, int Size)
		{
			SendData(Buffer, Offset, Size);
		}

		protected override void Execute()
		{
			while ((!(Terminated() || !(Connected))))
			{
				WaitForInputData(100);
				if (Terminated() || !Connected)
					break;
				// Repeats while input is pending, so the loop ends only after DataAvailable has
				// consumed that input through PubKeyServerReceive.
				while (ReceiveLength() > 0)
				{
					FServer.DataAvailable();
				}
			}
		}

		protected override void Initialize()
		{
			if (FServer == null)
			{
				SetServer(new TElSSHPublicKeyServer(null));
			}
			if (FServer != null)
			{

				FServer.OnReceive += PubKeyServerReceive;
				FServer.OnSend += PubKeyServerSend;
				FServer.Open();
			}
			else
			{
				throw new EElSSHPublicKeyError("Server was not assigned");
			}
		}

		protected override void NFinalize()
		{
			if (FServer != null)
			{
				FServer.Close();
			}
			base.NFinalize();
		}

		protected void SetServer(TElSSHPublicKeyServer Value)
		{
			if (!((object)FServer == (object)Value))
			{
				FServer = Value;
			}
		}

		public override TSBSSHSubsystemHandlerType HandlerType()
		{
			TSBSSHSubsystemHandlerType Result = TSBSSHSubsystemHandlerType.shtSynchronous;
			return Result;
		}

		public TElPublicKeySSHSubsystemHandler(TElSSHTunnelConnection Connection, bool Delayed) : base(Connection, Delayed)
		{
		}
		
		public TElSSHPublicKeyServer Server 
		{
			get
			{
				return FServer;
			}
		}
	}
}
