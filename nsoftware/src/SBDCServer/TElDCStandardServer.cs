/*
 * Processes a batch of encoded asynchronous-state requests in two calls. BeginProcess parses the
 * input stream into a node and wraps it in a TElDCServerRequest. EndProcess takes that request
 * object, turns each contained input state into an output state, and writes the result back in the
 * chosen encoding. Output states are built by InternalProcessState, which sends operation requests
 * to the registered operation handlers in list order and copies or rejects the other messages. The
 * server creates its handler lists, a state object and the security parameters in the constructor
 * and frees them in Destroy.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;

using SBDumper;
using SBDCEnc;
using SBDC;
using SBLists;
using SBCryptoProv;
using SBX509;
using SBPublicKeyCrypto;
using SBPKCS7;
using SBCMSUtils;
using SBStringList;
using SBHashFunction;
using SBRandom;
using SBCustomCertStorage;
using SBUtils;
using System.Runtime.CompilerServices;
using SBBaseClasses;

namespace SBDCServer
{
	public class TElDCStandardServer : TSBDisposableBase
	{
		/// <summary>
		/// Order matters: InternalProcessState uses the first handler in this list that reports
		/// support for a request.
		/// </summary>
		protected internal SBLists.ArrayList FOperationHandlers;
		protected internal SBLists.ArrayList FRequestSignatureHandlers;
		protected internal TElDCAsyncState FState;
		protected internal TElDCServerSecurityParameters FSecurityParameters;

		protected internal TSBDCServerSignatureFoundEvent FOnSignatureFound;
		protected internal TSBDCServerSignatureHandlerNeededEvent FOnSignatureHandlerNeeded;
		protected internal TSBDCServerParametersReceivedEvent FOnParametersReceived;

		/// <summary>
		/// Builds StateOut from StateIn message by message, appending results to StateOut.Messages
		/// in input order.
		/// </summary>
		protected internal void InternalProcessState(TElDCAsyncState StateIn, TElDCAsyncState StateOut)
		{
			if (SBDumper.__Global.Dumper != null && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone) && StateIn != null)
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DC", "SBDCServer", "TElDCStandardServer", "InternalProcessState", "StateIn StateType: " + StateIn.StateType);
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "DC", "SBDCServer", "TElDCStandardServer", "InternalProcessState", "StateIn UserData:");
				SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlTrace, "DC", "SBDCServer", "TElDCStandardServer", "InternalProcessState", StateIn.UserData, 0, StateIn.UserData == null ? 0 : StateIn.UserData.Length);
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DC", "SBDCServer", "TElDCStandardServer", "InternalProcessState", "StateIn Generator: " + StateIn.Generator);
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DC", "SBDCServer", "TElDCStandardServer", "InternalProcessState", "StateIn Messages Count: " + SBStrUtils.__Global.IntToStr(StateIn.Messages.Count));
			}
			int i;
			int j;
			TElDCBaseMessage tmpMsg, tmpOutMsg, tmpErrMsg;
			bool processed = false;
			// UserData is copied with CloneArray so the output carries the caller's data back
			// unchanged.
			StateOut.UserData = SBUtils.__Global.CloneArray(StateIn.UserData);
			for (i = 0; i <= StateIn.Messages.Count - 1; i++)
			{
				if (StateIn.Messages[i] is TElDCOperationRequestMessage)
				{
					processed = false;
					// The first handler whose IsOperationSupported returns true for the request's
					// Operation and OperationID processes it, and later handlers are not
					// consulted.
					for (j = 0; j <= OperationHandlerCount - 1; j++)
					{
						if (this[j].IsOperationSupported(((StateIn.Messages[i]) as TElDCOperationRequestMessage).Operation, ((StateIn.Messages[i]) as TElDCOperationRequestMessage).OperationID))
						{
							tmpOutMsg = this[j].Process((StateIn.Messages[i]) as TElDCOperationRequestMessage);
							// A handler may return null; the reply is then a base message built
							// from the request, so each operation request still yields one output
							// message.
							if (tmpOutMsg == null)
								tmpOutMsg = new TElDCBaseMessage(StateIn.Messages[i]);
							StateOut.Messages.Add(tmpOutMsg, false);
							processed = true;
							break;
						}
					}
					// With no matching handler, including when the handler list is empty, the
					// request is answered by an error message with code 0 instead of an exception.
					if (!processed)
					{
						tmpErrMsg = new TElDCErrorMessage(StateIn.Messages[i]);
						((tmpErrMsg) as TElDCErrorMessage).Code = 0;
						((tmpErrMsg) as TElDCErrorMessage).ErrorMessage = "Unsupported request type";
						StateOut.Messages.Add(tmpErrMsg, false);
					}
				}
				else if (StateIn.Messages[i] is TElDCMessageMDCMessage)
				{
					// A new message object receives the content through Assign, so the input
					// message object itself is not placed in StateOut.
					tmpMsg = new TElDCMessageMDCMessage();
					tmpMsg.Assign(StateIn.Messages[i]);
					StateOut.Messages.Add(tmpMsg, false);
				}
				else if (StateIn.Messages[i] is TElDCDataMessage)
				{
					tmpMsg = new TElDCDataMessage();
					tmpMsg.Assign(StateIn.Messages[i]);
					StateOut.Messages.Add(tmpMsg, false);
				}
				else if (StateIn.Messages[i] is TElDCParametersMessage)
				{
					// do not copy secParams messages
				}
				else if (StateIn.Messages[i].GetType() == typeof(TElDCBaseMessage))
				{
					// Unlike the is-checks above, this branch tests the exact type. A message of a
					// derived type not listed above is therefore not copied here and gets the
					// "Unexpected message" error.
					tmpMsg = new TElDCBaseMessage();
					tmpMsg.Assign(StateIn.Messages[i]);
					StateOut.Messages.Add(tmpMsg, false);
				}
				else
				{
					tmpErrMsg = new TElDCErrorMessage(StateIn.Messages[i]);
					((tmpErrMsg) as TElDCErrorMessage).Code = 0;
					((tmpErrMsg) as TElDCErrorMessage).ErrorMessage = "Unexpected message";
					StateOut.Messages.Add(tmpErrMsg, false);
				}
			}
			// The output is always typed "standard", while the subtypes are copied from the input
			// state.
			StateOut.StateType = "standard";
			StateOut.StateSubtypes.Assign(StateIn.StateSubtypes);
			if (SBDumper.__Global.Dumper != null && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone) && StateOut != null)
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DC", "SBDCServer", "TElDCStandardServer", "InternalProcessState", "StateOut StateType: " + StateOut.StateType);
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "DC", "SBDCServer", "TElDCStandardServer", "InternalProcessState", "StateOut UserData:");
				SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlTrace, "DC", "SBDCServer", "TElDCStandardServer", "InternalProcessState", StateOut.UserData, 0, StateOut.UserData == null ? 0 : StateOut.UserData.Length);
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DC", "SBDCServer", "TElDCStandardServer", "InternalProcessState", "StateOut Generator: " + StateOut.Generator);
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DC", "SBDCServer", "TElDCStandardServer", "InternalProcessState", "StateOut Messages Count: " + SBStrUtils.__Global.IntToStr(StateOut.Messages.Count));
			}
		}

		protected internal TElDCOperationHandler GetOperationHandler(int Index)
		{
			// The as-cast yields null if the stored item is not a TElDCOperationHandler.
			TElDCOperationHandler result = FOperationHandlers[Index] as TElDCOperationHandler;
			return result;
		}

		protected internal int GetOperationHandlerCount()
		{
			int result = FOperationHandlers.Count;
			return result;
		}

		protected internal TElDCServerRequestSignatureHandler GetRequestSignatureHandler(int Index)
		{
			TElDCServerRequestSignatureHandler result = FRequestSignatureHandlers[Index] as TElDCServerRequestSignatureHandler;
			return result;
		}

		protected internal int GetRequestSignatureHandlerCount()
		{
			int result = FRequestSignatureHandlers.Count;
			return result;
		}

		public TElDCStandardServer() : base()
		{
			FOperationHandlers = new SBLists.ArrayList();
			FState = new TElDCAsyncState();
			FSecurityParameters = new TElDCServerSecurityParameters();
			FRequestSignatureHandlers = new SBLists.ArrayList();
		}

		/// <summary>
		/// Frees the handler lists, the state and the security parameters, then runs the base
		/// teardown.
		/// </summary>
		public override void Destroy()
		{
			object dummy;
			dummy = FOperationHandlers;
			SBUtils.__Global.FreeAndNil(ref dummy);
			FOperationHandlers = (SBLists.ArrayList)dummy;
			dummy = FState;
			SBUtils.__Global.FreeAndNil(ref dummy);
			FState = (TElDCAsyncState)dummy;
			dummy = FSecurityParameters;
			SBUtils.__Global.FreeAndNil(ref dummy);
			FSecurityParameters = (TElDCServerSecurityParameters)dummy;
			dummy = FRequestSignatureHandlers;
			SBUtils.__Global.FreeAndNil(ref dummy);
			FRequestSignatureHandlers = (SBLists.ArrayList)dummy;
			base.Destroy();
		}

		public TElDCServerRequest BeginProcess(Stream InStream, TElDCEncoding InEncoding)
		{
			// The license check runs before anything is read. A set license key that lacks the
			// required package throws EElLicenseError.
			SBUtils.__Global.CheckLicenseKey();
			if ((SBUtils.__Global.SwSLicenseKeySet() && !(SBUtils.__Global.SwSPackageIncluded(26))))
			{
				throw new EElLicenseError("Your ZalreNo license key doesn\'t enable the requested functionality. " +
					"Please check if you have a license for the components that you are trying to use.");
			}
			SBRandom.__Global.SBRndSeed(SBUtils.__Global.EmptyArray());
			TElDCNode inState = new TElDCNode();
			TElDCServerRequest result;
			try
			{
				inState.LoadFromStream(InStream, 0, InEncoding);
				// The root name is lower-cased before comparing, so either accepted root name
				// matches regardless of letter case; any other root raises "Unsupported state
				// type".
				if ((SBUtils.__Global.CompareStr(SBStrUtils.__Global.LowerCase(inState.Name), "zalrenoasyncstatecollection") == 0) || (SBUtils.__Global.CompareStr(SBStrUtils.__Global.LowerCase(inState.Name), "zalrenoasyncstate") == 0))
				{
					result = new TElDCServerRequest(this, inState);
					try
					{
						// If the request's own BeginProcess throws, the request is freed before
						// the exception is rethrown, and the outer catch then frees inState as
						// well.
						result.BeginProcess();
					}
					catch (Exception)
					{
						object dummy;
						dummy = result;
						SBUtils.__Global.FreeAndNil(ref dummy);
						result = (TElDCServerRequest)dummy;
						throw;
					}
				}
				else
				{
					throw new EElDCServerError("Unsupported state type");
				}
			}
			catch (Exception)
			{
				// inState is freed only on failure; on success it is left alive, having been
				// passed to the TElDCServerRequest constructor.
				object dummy;
				dummy = inState;
				SBUtils.__Global.FreeAndNil(ref dummy);
				inState = (TElDCNode)dummy;
				throw;
			}
			// Fires only after the request's BeginProcess succeeded and only when at least one
			// parameter was received; with an empty Parameters list subscribers are not called.
			if ((result != null) && (FOnParametersReceived != null) && (result.Parameters.Count > 0))
			{
				FOnParametersReceived(this, result.Parameters);
			}
			return result;
		}

		/// <summary>
		/// Writes the response. A single request produces a bare "ZalreNoAsyncState" node,
		/// and any other count produces a collection. A count of zero therefore produces an empty
		/// collection.
		/// </summary>
		public void EndProcess(TElDCServerRequest Request, Stream OutStream, TElDCEncoding OutEncoding)
		{
			TElDCAsyncState asyncState;
			TElDCNode outState = new TElDCNode();
			try
			{
				// Each request's FInStateTrusted is the input here, so the response is built from
				// the state the request object holds after BeginProcess.
				if (Request.RequestCount == 1)
				{
					asyncState = new TElDCAsyncState();
					try
					{
						InternalProcessState(Request[0].FInStateTrusted, asyncState);
						asyncState.SaveToNode(outState);
						// The name is set after SaveToNode, so a single-state response always
						// carries this root name.
						outState.Name = "ZalreNoAsyncState";
						outState.SaveToStream(OutStream, OutEncoding);
					}
					finally
					{
						object dummy;
						dummy = asyncState;
						SBUtils.__Global.FreeAndNil(ref dummy);
						asyncState = (TElDCAsyncState)dummy;
					}
				}
				else
				{
					TElDCAsyncStateCollection outStateCol = new TElDCAsyncStateCollection(true);
					try
					{
						// Example: with three requests, three output states are built in order and
						// written as one collection node. If any InternalProcessState call throws,
						// the state being built is freed and nothing is written to OutStream.
						for (int i = 0; i <= Request.RequestCount - 1; i++)
						{
							asyncState = new TElDCAsyncState();
							try
							{
								InternalProcessState(Request[i].FInStateTrusted, asyncState);
							}
							catch (Exception)
							{
								object dummy;
								dummy = asyncState;
								SBUtils.__Global.FreeAndNil(ref dummy);
								asyncState = (TElDCAsyncState)dummy;
								throw;
							}
							// A state is added only after it was processed successfully.
							outStateCol.Add(asyncState, false);
						}
						outStateCol.SaveToNode(outState);
					}
					finally
					{
						object dummy;
						dummy = outStateCol;
						SBUtils.__Global.FreeAndNil(ref dummy);
						outStateCol = (TElDCAsyncStateCollection)dummy;
					}
					outState.SaveToStream(OutStream, OutEncoding);
				}
			}
			finally
			{
				object dummy;
				dummy = outState;
				SBUtils.__Global.FreeAndNil(ref dummy);
				outState = (TElDCNode)dummy;
			}
		}

		public int AddOperationHandler(TElDCOperationHandler Handler)
		{
			int result = FOperationHandlers.Add(Handler);
			return result;
		}

		/// <summary>
		/// IndexerName exposes this indexer as OperationHandlers to languages that use named
		/// indexers; InternalProcessState reaches the handlers through it.
		/// </summary>
		[IndexerName("OperationHandlers")]
		public TElDCOperationHandler this[int Index]
		{
			get
			{
				return GetOperationHandler(Index);
			}
		}

		public int OperationHandlerCount
		{
			get
			{
				return GetOperationHandlerCount();
			}
		}

		public int AddRequestSignatureHandler(TElDCServerRequestSignatureHandler Handler)
		{
			int result = FRequestSignatureHandlers.Add(Handler);
			return result;
		}

		/// <summary>
		/// A second int indexer would clash with the OperationHandlers indexer, so request
		/// signature handlers are reached through this method instead.
		/// </summary>
		public TElDCServerRequestSignatureHandler get_RequestSignatureHandlers(int Index)
		{
			return GetRequestSignatureHandler(Index);
		}

		public int RequestSignatureHandlerCount
		{
			get
			{
				return GetRequestSignatureHandlerCount();
			}
		}

		public TElDCServerSecurityParameters SecurityParameters
		{
			get
			{
				return FSecurityParameters;
			}
		}

		/// <summary>
		/// Raised from BeginProcess with the parsed request's parameters.
		/// </summary>
		public event TSBDCServerParametersReceivedEvent OnParametersReceived
		{
			add
			{
				FOnParametersReceived = Delegate.Combine(FOnParametersReceived, value) as TSBDCServerParametersReceivedEvent;
			}

			remove
			{
				FOnParametersReceived = Delegate.Remove(FOnParametersReceived, value) as TSBDCServerParametersReceivedEvent;
			}
		}
	}
}
