/*
 * Keeps an ordered list of TElDCAsyncState objects and a byte array of user data, and writes or
 * reads both as a TElDCNode tree. SaveToNode writes UserData and one child per state under a
 * States node, in list order. LoadFromNode checks the node name, decodes UserData and appends
 * states from the States node. With OwnsObjects true, Clear and Destroy free each held state.
 */
using System;
using System.Collections;
using SBUtils;
using SBStrUtils;
using SBEncoding;

namespace SBDC
{
	public class TElDCAsyncStateCollection : SBBaseClasses.TSBDisposableBase
	{
		/// <summary>
		/// When true, Clear frees the stored states, so states added without cloning must not also
		/// be freed by their creator.
		/// </summary>
		protected internal bool FOwnsObjects;
		protected internal SBLists.ArrayList FStates;
		protected internal byte[] FUserData;
		protected internal TElDCAsyncState GetState(int Index)
		{
			TElDCAsyncState result = (FStates[Index] as TElDCAsyncState);
			return result;
		}

		protected internal int GetCount()
		{
			int result = FStates.Count;
			return result;
		}

		public TElDCAsyncStateCollection(bool OwnsObjects) : base()
		{
			FOwnsObjects = OwnsObjects;
			FStates = new SBLists.ArrayList();
		}

		public override void Destroy()
		{
			Clear();
			object __tempObj0 = FStates;
			SBUtils.__Global.FreeAndNil(ref __tempObj0);
			FStates = (SBLists.ArrayList)(__tempObj0);
			base.Destroy();
		}

		/// <summary>
		/// Returns the list index of the stored item; with Clone true a copy is stored, so the
		/// caller's object stays separate from the collection.
		/// </summary>
		public int Add(TElDCAsyncState State, bool Clone)
		{
			int result;
			TElDCAsyncState st;
			if (Clone)
			{
				st = State.Clone();
			}
			else
			{
				st = State;
			}
			int ind = FStates.Add(st);
			result = ind;
			return result;
		}

		public void Clear()
		{
			if (FOwnsObjects)
			{
				int i, stop;
				TElDCAsyncState o;
				stop = FStates.Count - 1;
				i = 0;
				if (i <= stop)
				{
					stop++;
					do
					{
						o = (FStates[i] as TElDCAsyncState);
						object __tempObj5 = o;
						SBUtils.__Global.FreeAndNil(ref __tempObj5);
						o = (TElDCAsyncState)(__tempObj5);
						i++;
					} while (!(i == stop));
				}
			}
			// The list is emptied even when the states are not owned, and freeing them is then
			// left to whoever created them.
			FStates.Clear();
		}

		public void SaveToNode(SBDCEnc.TElDCNode Node)
		{
			Node.Name = "ZalreNoAsyncStateCollection";
			Node.AddNode("Type", "StateCollection.Generic");
			Node.AddNode("UserData", SBUtils.__Global.BinaryToString(FUserData));
			// i is reused: here it indexes the States child within Node, and inside the loop it
			// indexes each new child of _States.
			int i = Node.AddNode();
			SBDCEnc.TElDCNode _States = Node[i];
			_States.Name = "States";
			int i1, stop0;
			stop0 = Count - 1;
			i1 = 0;
			if (i1 <= stop0)
			{
				stop0++;
				do
				{
					i = _States.AddNode();
					_States[i].Name = "ZalreNoAsyncState";
					this[i1].SaveToNode(_States[i]);
					i1++;
				} while (!(i1 == stop0));
			}
		}

		public void LoadFromNode(SBDCEnc.TElDCNode Node)
		{
			if (SBUtils.__Global.CompareStr(SBStrUtils.__Global.LowerCase(Node.Name), "zalrenoasyncstatecollection") != 0)
			{
				throw new EElDCAsyncStateError("Bad asynchronous state format");
			}
			FUserData = SBEncoding.__Global.Base16DecodeString(Node.ReadString("UserData", "", false));
			int i, stop0;
			SBDCEnc.TElDCNode n;
			TElDCAsyncState st;
			// Existing states are not cleared first, so loading appends to whatever the collection
			// already holds.
			stop0 = Node.NodeCount - 1;
			i = 0;
			if (i <= stop0)
			{
				stop0++;
				do
				{
					if (SBUtils.__Global.CompareStr(SBStrUtils.__Global.LowerCase(Node[i].Name), "states") == 0)
					{
						n = Node[i];
						int i1, stop1;
						stop1 = n.NodeCount - 1;
						i1 = 0;
						if (i1 <= stop1)
						{
							stop1++;
							do
							{
								// Names are lower-cased before comparing, so matching ignores
								// case, and children with other names are skipped.
								if (SBUtils.__Global.CompareStr(SBStrUtils.__Global.LowerCase(n[i1].Name), "zalrenoasyncstate") == 0)
								{
									st = new TElDCAsyncState();
									try
									{
										st.LoadFromNode(n[i1]);
										FStates.Add(st);
									}
									catch (Exception E)
									{
										// Unless the handler asks to rethrow, a state that fails
										// to load is freed and never added, and the loop goes on
										// with the next child.
										if (SBBaseClasses.__Global.DefaultExceptionHandler(E)) throw;
										object __tempObj11 = st;
										SBUtils.__Global.FreeAndNil(ref __tempObj11);
										st = (TElDCAsyncState)(__tempObj11);
									}
								}
								i1++;
							} while (!(i1 == stop1));
						}
						// Only the first States child is read; any later ones are ignored.
						break;
					}
					i++;
				} while (!(i == stop0));
			}
		}

		[System.Runtime.CompilerServices.IndexerName("States")]
		public TElDCAsyncState this[int Index]
		{
			get
			{
				return GetState(Index);
			}
		}

		public int Count
		{
			get
			{
				return GetCount();
			}
		}
	}
}
