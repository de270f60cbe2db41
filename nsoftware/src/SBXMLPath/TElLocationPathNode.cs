/*
 * Parses XPath text into node objects. Each factory trims the query and returns null when it
 * cannot build a node. A location path becomes an absolute or a relative path node, chosen by a
 * leading slash. A primary expression tries a variable reference, then a parenthesized
 * or-expression, a literal, a number and a function call, returning the first node built.
 */
using elSiMPLElite;
using elVCLCompatibility;
using SBUtils;
using SBXMLDefs;
using SBStringUtils;

namespace SBXMLPath
{
#pragma warning disable 1591
	#region TElLocationPathNode

	public class TElLocationPathNode : TElXPathNode
	{
		public static TElXPathNode CreateNode(string sQuery, TElXPath XPath)
		{
			// Can either be absolute or relative
			sQuery = TElXPathNode.CutSpaceHead(TElXPathNode.CutSpaceTail(sQuery));
			TElXPathNode result = null;
			// A query that is empty or only spaces yields null.
			if (SBStrUtils.__Global.ElLength(sQuery) == 0)
			{
				return result;
			}
			// For example "/a/b" goes to the absolute factory and "a/b" to the relative one.
			if (sQuery[0] == '/')
			{
				result = TElAbsoluteLocationPathNode.CreateNode(sQuery, XPath);
			}
			else
			{
				result = TElRelativeLocationPathNode.CreateNode(sQuery, XPath);
			}
			return result;
		}
	}
	#endregion

	#region TElPrimaryExprNode
	
	public class TElPrimaryExprNode : TElXPathNode
	{
		public static TElXPathNode CreateNode(string sQuery, TElXPath XPath)
		{
			TElXPathNode result = null;
			sQuery = TElXPathNode.CutSpaceHead(TElXPathNode.CutSpaceTail(sQuery));
			// Checked after trimming, so a query that is empty or only spaces yields null.
			if (SBStrUtils.__Global.ElLength(sQuery) == 0)
			{
				return result;
			}

			// Variable reference is tried first; the other kinds are tried only when it returns
			// null.
			result = TElVariableReferenceNode.CreateNode(sQuery, XPath);
			if (result == null)
			{
				// The text between the parentheses is parsed: length minus two characters from
				// position 1, trimmed. For "(x)" of length 3, that is one character.
				if ((sQuery[0] == '(') && (sQuery[SBStrUtils.__Global.ElLength(sQuery) - 1] == ')'))
				{
					result = TElOrExprNode.CreateNode(TElXPathNode.CutSpaceHead(
						TElXPathNode.CutSpaceTail(
							SBStrUtils.__Global.XElCopy(sQuery, 1,
								SBStrUtils.__Global.ElLength(sQuery)-2))), XPath);
					// A failed inner parse returns null; literal, number and function call are not
					// tried for a query in parentheses.
					if (result == null)
					{
						return result;
					}
				}
				else
				{
					// Literal, then number, then function call; the first non-null node wins, and
					// null means none matched.
					result = TElLiteralNode.CreateNode(sQuery, XPath);
					if (result == null)
					{
						result = TElNumberNode.CreateNode(sQuery, XPath);
						if (result == null)
						{
							result = TElFunctionCallNode.CreateNode(sQuery, XPath);
						}
					}
				}
			}
			return result;
		}
	}

#pragma warning restore 1591
	#endregion
} // namespace SBXMLPath
