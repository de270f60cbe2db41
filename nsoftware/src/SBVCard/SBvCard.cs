/*
 * Checks vCalendar envelopes and runs XPath queries over an XML DOM. TElVCalendar accepts a block
 * when its header is BEGIN:VCALENDAR, its footer is END:VCALENDAR and its version is "2.0", and it
 * logs each input when the global dumper is active. TElXPath.ProcessQuery works in a fixed order:
 * it stores the caller's namespace and variable maps, turns whitespace outside quoted literals
 * into spaces, parses the query into a tree and evaluates it from the context node. It then copies
 * the results into the caller's node set and frees the temporary list and the tree. TElXMLVarMap
 * supplies variable values by name from two parallel lists.
 */
using System;

namespace SBVCard
{
	public class TElVCalendar : TElDirInfo
	{
		protected override bool DoCheckHeaderAndFooter(string Header, string Footer)
		{
			bool Result;
			// Logging runs only when a dumper exists and its level is not off, and it has no
			// effect on the result.
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDebugLevel.dlOff)
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVCommon", "SBVCard", "TElVCalendar", "DoCheckHeaderAndFooter", "Header: " + Header);
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVCommon", "SBVCard", "TElVCalendar", "DoCheckHeaderAndFooter", "Footer: " + Footer);
			}
			// Both strings must match, so a correct header with a wrong footer still returns
			// false.
			Result = SBStrUtils.__Global.StringEquals(Header, "BEGIN:VCALENDAR") && SBStrUtils.__Global.StringEquals(Footer, "END:VCALENDAR");
			return Result;
		}
		
		protected override bool DoCheckVersion(string Version)
		{
			bool Result;
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDebugLevel.dlOff)
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DAVCommon", "SBVCard", "TElVCalendar", "DoCheckVersion", "Version: " + Version);
			}
			// Any other version string, such as "2.1", is rejected.
			Result = SBStrUtils.__Global.StringEquals(Version, "2.0");
			return Result;
		}
		
		public TElVCalendar() : base()
		{
			FName = "VCALENDAR";
		}

		public override void Destroy()
		{
			base.Destroy();
		}
	}
}

namespace SBXMLPath
{
	public class TElXPath : SBBaseClasses.TSBDisposableBase
	{
		/// <summary>
		/// This map is set anew by each ProcessQuery call, and while it is null FindNamespace
		/// returns an empty string.
		/// </summary>
		protected internal SBXMLCore.TElXMLNamespaceMap m_NSList = null;

		protected internal TElXMLVarMap m_VarMap = null;

		protected internal TSBXPathCustomFunctionEvent FOnCustomFunction = default(TSBXPathCustomFunctionEvent);

		/// <summary>
		/// Tracks whether the scan is inside a single- or double-quoted literal and, outside
		/// literals, turns tab, CR and LF into spaces. For example, "a\n/b['x\ty']" becomes "a
		/// /b['x\ty']" before parsing.
		/// </summary>
		protected internal TElXPathNode SyntacticAnalyser(string XPathQuery)
		{
			TElXPathNode Result = null;
			int I = 0;
			int LQuot1Pos = 0;
			int LQuot2Pos = 0;
			LQuot1Pos = -1;
			LQuot2Pos = -1;
			int stopValue = __Global.ElLength(XPathQuery) - 1;
			I = 0;
			if (I <= stopValue)
			{
				stopValue++;
				do
				{
					// Inside an apostrophe-quoted literal only a closing apostrophe ends it, so a
					// double quote there is left as text.
					if (LQuot1Pos != -1)
					{
						if (XPathQuery[I] == '\'')
						{
							LQuot1Pos = -1;
						}
					}
					else
					{
						if (LQuot2Pos != -1)
						{
							if (XPathQuery[I] == '"')
							{
								LQuot2Pos = -1;
							}
						}
						else
						{
							if (XPathQuery[I] == '\'')
							{
								LQuot1Pos = I;
							}
							else
							{
								if (XPathQuery[I] == '"')
								{
									LQuot2Pos = I;
								}
								else
								{
									if (XPathQuery[I] == '\t' || XPathQuery[I] == '\r' || XPathQuery[I] == '\n')
									{
										__Global.XElSetChar(ref XPathQuery, I, ' ');
									}
								}
							}
						}
					}
					I++;
				} while (I != stopValue);
			}
			try
			{
				Result = TElUnionExprNode.CreateNode(XPathQuery, this);
			}
			catch (Exception E)
			{
				// When the handler returns false, the exception is swallowed and a null tree is
				// returned, so ProcessQuery adds nothing to the list.
				if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
				{
					throw;
				}
			}
			return Result;
		}

		protected internal SBLists.ArrayList LexicalAnalyser(TElXPathNode XPathTree, SBXMLCore.TElXMLDOMNode ContextNode)
		{
			SBLists.ArrayList Nodes = new SBLists.ArrayList();
			try
			{
				// Evaluation starts from a one-element list that holds only the context node.
				Nodes.Add(ContextNode);
				return XPathTree.GetResultList(Nodes);
			}
			finally
			{
				// The seed list is freed after evaluation, and also when evaluation throws.
				object TempObj = Nodes;
				SBUtils.__Global.FreeAndNil(ref TempObj);
				Nodes = (SBLists.ArrayList)TempObj;
			}
		}

		protected internal string FindNamespace(string sNodeTestNamePrefix)
		{
			string Result = Convert.ToString("");
			if (m_NSList != null)
			{
				Result = m_NSList.FindNamespace(sNodeTestNamePrefix);
			}
			return Result;
		}

		protected internal object GetVariableValue(string VarName)
		{
			object Result = null;
			if (m_VarMap != null)
			{
				Result = m_VarMap.GetValue(VarName);
			}
			return Result;
		}

		public override void Destroy()
		{
			// Only the references are cleared, and the maps themselves are not destroyed here.
			this.m_NSList = null;
			this.m_VarMap = null;
			base.Destroy();
		}

		public void ProcessQuery(string XPathQuery, SBXMLCore.TElXMLNodeSet List, SBXMLCore.TElXMLDOMNode Node, SBXMLCore.TElXMLNamespaceMap NSList, TElXMLVarMap VarMap = null)
		{
			// The maps must be stored before parsing, because the tree is built with a reference
			// to this object.
			this.m_NSList = NSList;
			this.m_VarMap = VarMap;
			TElXPathNode XPathTree;
			SBLists.ArrayList Resultset = null;
			
			int I = 0;
			SBXMLCore.TElXMLDOMNode CurrentNode = null;
			XPathTree = this.SyntacticAnalyser(XPathQuery);
			if (XPathTree != null)
			{
				Resultset = this.LexicalAnalyser(XPathTree, Node);
			}
			if (Resultset != null)
			{
				int stopValue = Resultset.Count - 1;
				I = 0;
				if (I <= stopValue)
				{
					stopValue++;
					do
					{
						CurrentNode = (SBXMLCore.TElXMLDOMNode)Resultset[I];
						// Results of this node type are cast to compound text nodes, which append
						// their own content through AppendTo.
						if (CurrentNode.NodeType == 65539)
						{
							((CurrentNode as TElXPathCompoundTextNode)).AppendTo(List);
						}
						else
						{
							List.Add(CurrentNode);
						}
						I++;
					} while (I != stopValue);
				}
				object TempObj = Resultset;
				SBUtils.__Global.FreeAndNil(ref TempObj);
				Resultset = (SBLists.ArrayList)TempObj;
			}
			TElXPathNode.DestroyNode(XPathTree);
		}
		public event TSBXPathCustomFunctionEvent OnCustomFunction
		{
			add
			{
				FOnCustomFunction = Delegate.Combine(FOnCustomFunction, value) as TSBXPathCustomFunctionEvent;
			}
			remove
			{
				FOnCustomFunction = Delegate.Remove(FOnCustomFunction, value) as TSBXPathCustomFunctionEvent;
			}
		}
	}
	
	public class TElXMLVarMap : SBBaseClasses.TSBDisposableBase
	{
		protected internal SBLists.ArrayList FNames;

		protected internal SBLists.ArrayList FValues;
		
		public override void Destroy()
		{
			this.Clear();
			object TempObj = FNames;
			SBUtils.__Global.FreeAndNil(ref TempObj);
			FNames = (SBLists.ArrayList)TempObj;
			TempObj = FValues;
			SBUtils.__Global.FreeAndNil(ref TempObj);
			FValues = (SBLists.ArrayList)TempObj;
			base.Destroy();
		}

		public void Clear()
		{
			int I = 0;
			int stopValue = FValues.Count - 1;
			I = 0;
			if (I <= stopValue)
			{
				stopValue++;
				do
				{
					// Clear disposes any disposable value, so values placed in the map must not be
					// used after a Clear or Destroy.
					if (FValues[I] is System.IDisposable)
					{
						(FValues[I] as System.IDisposable).Dispose();
					}
					FValues[I] = null;
					I++;
				} while (I != stopValue);
			}
			FValues.Clear();
			FNames.Clear();
		}

		public object GetValue(string VarName)
		{
			int I = 0;
			object Result = null;
			int stopValue = FNames.Count - 1;
			I = 0;
			if (I <= stopValue)
			{
				stopValue++;
				do
				{
					// The comparison is an ordinal, case-sensitive match. The first matching name
					// wins, and an unknown name returns null.
					if ((FNames[I] as string) == VarName)
					{
						Result = FValues[I];
						break;
					}
					I++;
				} while (I != stopValue);
			}
			return Result;
		}
	}
	public class __Global
	{

		internal static int XElPos(string SubStr, string Str)
		{
			int Result;
			// The arguments are passed in swapped order, with the string to search first and the
			// substring second.
			Result = SBStrUtils.__Global.StringIndexOf(Str, SubStr);
			return Result;
		}

		internal static int ElLength(string Str)
		{
			int Result;
			// A null string counts as length 0, so a null query skips the whitespace scan
			// entirely.
			if (Str == null)
			{
				Result = 0;
			}
			else
			{
				Result = Str.Length;
			}
			return Result;
		}

		internal static string XElCopy(string Str, int iStart, int iLength)
		{
			string Result;
			Result = SBStrUtils.__Global.StringSubstring(Str, iStart, iLength);
			return Result;
		}

		internal static void XElSetChar(ref string Str, int iPos, char Value)
		{
			// Removes one character and inserts the new one at the same place, so iPos must lie
			// inside the string.
			Str = Str.Remove(iPos, 1).Insert(iPos, new string(Value, 1));
		}
	}
}
