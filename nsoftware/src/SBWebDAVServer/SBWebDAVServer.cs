/*
 * Builds the XML fragments of WebDAV multistatus replies and parses the If request header.
 * CreatePropertiesResponse asks each property to read its value and sorts the results into 200,
 * 403 and 404 propstat groups. When a CalDAV expand is requested, it reads the calendar once
 * through ReadCalendarData and hands it to the expand callback for each instance.
 * CreatePropPatchResponse first saves the old values, then writes or removes properties, writing
 * the saved values back when a step fails. TElWebDAVIfHeader turns an If header string into a list
 * of resources, each holding lock-token and etag conditions. TElWebDAVCustomLockList only declares
 * the lock-store operations, as virtual members with empty bodies.
 */
using System;

using SBStrUtils;
using SBUtils;
using SBHTTPSServer;
using SBLists;
using SBWebDAVCommon;
using SBXMLCore;
using SBVCard;
using SBStringList;
using SBXMLUtils;
using SBBaseClasses;



namespace SBWebDAVServer
{

	public partial class TElWebDAVServer : TElTransportControlBase
	{

//----------------------------------------------------------------------------------------

		public TElXMLDOMElement CreateLimitedMatchesResponse(TElXMLDOMDocument Doc, string URL)
		{
			TElXMLDOMElement element, child;
			// Builds a DAV:response for URL with status 507, an error element holding
			// number-of-matches-within-limits, and an English responsedescription. The caller must
			// append the result to Doc, because this method only creates the element.
			TElXMLDOMElement response = Doc.CreateElementNS("DAV:", AppendPrefix("DAV:", "response"));
			
			element = Doc.CreateElement(AppendPrefix("DAV:", "href"));
			element.TextContent = SBWebDAVCommon.__Global.URLEncodeEx(URL);
			response.AppendChild(element);
			element = Doc.CreateElement(AppendPrefix("DAV:", "status"));
			element.TextContent = "HTTP/1.1 507 Insufficient Storage";
			response.AppendChild(element);
			element = Doc.CreateElement(AppendPrefix("DAV:", "error"));
			response.AppendChild(element);
			child = Doc.CreateElement(AppendPrefix("DAV:", "number-of-matches-within-limits"));
			element.AppendChild(child);
			element = Doc.CreateElement(AppendPrefix("DAV:", "responsedescription"));
			element.TextContent = "Only limited number of matching records were returned";
			// Puts the lang attribute in the XML namespace, so it is serialised as xml:lang.
			element.SetAttributeNS("http://www.w3.org/XML/1998/namespace", "lang", "en");
			response.AppendChild(element);
			
			return response;
		}


//----------------------------------------------------------------------------------------

		public TElVCalendar ReadCalendarData(TElXMLDOMDocument Doc, string URL, object Param, bool NeedResult, ref bool Skip)
		{
			string ns, name;
			TElWebDAVProperty prop;
			TElXMLDOMElement element;
			string value = null;
			TElVCalendar calendar = null;
			// The type of Param picks the data property: CardDAV address-data or CalDAV
			// calendar-data. Any other object, or null, raises an error.
			if (Param is TElWebDAVAddressBookRequest)
			{
				ns = "urn:ietf:params:xml:ns:carddav";
				name = "address-data";
			}
			else if (Param is TElWebDAVCalendarRequest)
			{
				ns = "urn:ietf:params:xml:ns:caldav";
				name = "calendar-data";
			}
			else
			{
				throw new EElWebDAVError("Internal error");
			}
			
			// The property must be registered with the server under that namespace and name, or
			// the request cannot be evaluated.
			prop = GetProperty(ns, name);
			if (prop == null)
			{
				throw new EElWebDAVError("Internal error");
			}
			
			// A scratch element receives the value from Read. It is released in the finally block,
			// even if Read or parsing raises.
			element = Doc.CreateElementNS(prop.NS, AppendPrefix(prop.NS, prop.Name));
			try
			{
				// Parsing happens only when Read succeeds and the caller asked for a result.
				// Otherwise calendar stays null.
				if (prop.Read(URL, ref value, element, Param) && NeedResult)
				{
					calendar = new TElVCalendar();
					calendar.LoadFromString(element.TextContent);
				}
			}
			finally
			{
				object temp = element;
				SBUtils.__Global.FreeAndNil(ref temp);
				element = (TElXMLDOMElement)temp;
			}
			
			// Skip is taken from EvaluationResult on Param after Read has run with it. This relies
			// on Param being usable as a TElWebDAVExtendedRequest.
			Skip = !(Param as TElWebDAVExtendedRequest).EvaluationResult;
			if (Skip && NeedResult)
			{
				// A calendar parsed for a resource that is filtered out is released here, so the
				// caller never receives it.
				object temp = calendar;
				SBUtils.__Global.FreeAndNil(ref temp);
				calendar = (TElVCalendar)temp;
			}
			
			return calendar;
		}


//----------------------------------------------------------------------------------------

		public TElXMLDOMElement CreatePropertiesResponse(TElXMLDOMDocument Doc, string URL, int Privileges, ArrayList List, ArrayList NotFound, bool WithValues, bool CheckExistence, object Param)
		{
			TElXMLDOMElement response = default(TElXMLDOMElement);
			ArrayList forbidden = default(ArrayList);
			
			TElWebDAVProperty prop;
			TElWebDAVPropertyInfo info;
			TElXMLDOMElement propStat, propElement, valueElement;
			string value = default(string);
			bool resourceFlag = default(bool);
			bool skip;
			int index, dataIndex, instance, instanceCount;
			bool expand;
			TElVCalendar calendar = null;

			skip = false;
			// Expansion needs all three of these: a calendar request, an Expand value in it, and
			// an expand handler set in CalDAVOptions.
			expand = (Param != null) && Param is TElWebDAVCalendarRequest && (Param as TElWebDAVCalendarRequest).Expand != null && CalDAVOptions.FOnExpandCalendar != null;
			if (expand)
			{
				// In expand mode the outer loop runs MaxRecurrenceInstances times, passing the
				// instance number and the count to the handler. Otherwise it runs once.
				instanceCount = CalDAVOptions.MaxRecurrenceInstances;
				// When the filter rejects the resource, the method returns null before any
				// response element is built.
				calendar = ReadCalendarData(Doc, URL, Param, true, ref skip);
				if (skip)
				{
					return response;
				}
				
			}
			else
			{
				instanceCount = 1;
			}
			
			TElVCalendar expanded;
			// Each pass rebuilds response from scratch. The caller receives the element from the
			// final pass that ran, unless the finally block released it because skip was set.
			for (instance = 0; instance <= instanceCount-1; instance++)
			{
				// Properties that could not be read, or are withheld by privileges, are gathered
				// here per pass and reported under 403 later.
				forbidden = new ArrayList();
				try
				{
					response = Doc.CreateElementNS("DAV:", AppendPrefix("DAV:", "response"));
					skip = false;
					
					propStat = Doc.CreateElement(AppendPrefix("DAV:", "href"));
					propStat.TextContent = SBWebDAVCommon.__Global.URLEncodeEx(URL);
					response.AppendChild(propStat);
					
					// Outside expand mode, 404 is written when ResourceExists returns false, or
					// when it returns true and sets resourceFlag. The break then returns this
					// response, which holds only href and status.
					if (CheckExistence && !expand && (ResourceExists(URL, ref resourceFlag) ? resourceFlag : true))
					{
						propStat = Doc.CreateElement(AppendPrefix("DAV:", "status"));
						propStat.TextContent = "HTTP/1.1 404 Resource Not Found";
						response.AppendChild(propStat);
						break;
					}
					
					propStat = Doc.CreateElement(AppendPrefix("DAV:", "propstat"));
					response.AppendChild(propStat);
					propElement = Doc.CreateElement(AppendPrefix("DAV:", "prop"));
					propStat.AppendChild(propElement);
					
					// dataIndex remembers the last requested address-data or calendar-data entry,
					// so the second loop does not emit it again. It stays -1 when none was
					// requested.
					dataIndex = -1;
					for (index = 0; index <= List.Count-1; index++)
					{
						prop = List[index] as TElWebDAVProperty;
						// Data properties come first because reading them also evaluates the
						// request filter. A rejected resource must stop before any other property
						// is read.
						if ((SBStrUtils.__Global.StringEquals(prop.NS, "urn:ietf:params:xml:ns:carddav") && SBStrUtils.__Global.StringEquals(prop.Name, "address-data")) || (SBStrUtils.__Global.StringEquals(prop.NS, "urn:ietf:params:xml:ns:caldav") && SBStrUtils.__Global.StringEquals(prop.Name, "calendar-data")))
						{
							dataIndex = index;
							valueElement = Doc.CreateElementNS(prop.NS, AppendPrefix(prop.NS, prop.Name));
							propElement.AppendChild(valueElement);
							if (WithValues)
							{
								if (expand)
								{
									// The handler builds one instance from the calendar parsed
									// earlier. Its text becomes the element content, and the
									// returned object is released right after.
									expanded = CalDAVOptions.FOnExpandCalendar(this, URL, calendar, (Param as TElWebDAVCalendarRequest).Expand, instance, instanceCount);
									try
									{
										valueElement.TextContent = expanded.SaveToString();
									}
									finally
									{
										object temp = expanded;
										SBUtils.__Global.FreeAndNil(ref temp);
										expanded = (TElVCalendar)temp;
									}
									
								}
								else
								{
									prop.Read(URL, ref value, valueElement, Param);
									// A failed filter sets skip and leaves the inner loop. The
									// checks that follow then break out of the outer loop, and the
									// finally block releases response.
									if ((Param != null) && !(Param as TElWebDAVExtendedRequest).EvaluationResult)
									{
										skip = true;
										break;
									}
									
								}
								
							}
							
						}
						
					}
					
					if (skip)
					{
						break;
					}
					
					// With a filter but no data property requested, the data is still read,
					// without keeping it, only to learn whether the resource passes.
					if ((dataIndex < 0) && Param != null)
					{
						ReadCalendarData(Doc, URL, Param, false, ref skip);
						if (skip)
						{
							break;
						}
						
					}
					
					for (index = 0; index <= List.Count-1; index++)
					{
						if ((dataIndex >= 0) && (dataIndex == index))
						{
						}
						else
						{
							prop = List[index] as TElWebDAVProperty;
							valueElement = Doc.CreateElementNS(prop.NS, AppendPrefix(prop.NS, prop.Name));
							propElement.AppendChild(valueElement);
							if (WithValues)
							{
								// A negative Privileges value turns these checks off. Otherwise
								// current-user-privilege-set needs bit 64 and acl needs bit 32.
								// For example, Privileges = 32 lets acl through but moves
								// current-user-privilege-set to the forbidden list.
								if (Privileges >= 0)
								{
									if (SBStrUtils.__Global.StringEquals(prop.NS, "DAV:") && SBStrUtils.__Global.StringEquals(prop.Name, "current-user-privilege-set") && ((Privileges & 64) != 64))
									{
										forbidden.Add(prop);
										propElement.RemoveChild(valueElement);
										continue;
									}
									
									if (SBStrUtils.__Global.StringEquals(prop.NS, "DAV:") && SBStrUtils.__Global.StringEquals(prop.Name, "acl") && ((Privileges & 32) != 32))
									{
										forbidden.Add(prop);
										propElement.RemoveChild(valueElement);
										continue;
									}
									
								}
								
								// When Read returns false, the element is taken back out of the
								// 200 group and the property is listed again under 403.
								if (!prop.Read(URL, ref value, valueElement, Param))
								{
									forbidden.Add(prop);
									propElement.RemoveChild(valueElement);
								}
								else if (!prop.AsXML)
								{
									// For properties whose AsXML is false, the value string is
									// inserted: as escaped text for displayname, and as parsed
									// markup for every other property. When AsXML is true, nothing
									// more is written from value.
									if (SBStrUtils.__Global.StringEquals(prop.NS, "DAV:") && SBStrUtils.__Global.StringEquals(prop.Name, "displayname"))
									{
										SBXMLUtils.__Global.AddTextToXMLElement(value, valueElement);
									}
									else
									{
										valueElement.InnerXML = value;
									}
									
								}
								
							}
							
						}
						
					}
					
					// The 200 status closes the first propstat even when every property was moved
					// to the forbidden list.
					propElement = Doc.CreateElement(AppendPrefix("DAV:", "status"));
					propElement.InnerXML = "HTTP/1.1 200 OK";
					propStat.AppendChild(propElement);
					
					// Forbidden properties get a second propstat holding only their names and a
					// 403 status.
					if (forbidden.Count > 0)
					{
						propStat = Doc.CreateElement(AppendPrefix("DAV:", "propstat"));
						response.AppendChild(propStat);
						propElement = Doc.CreateElement(AppendPrefix("DAV:", "prop"));
						propStat.AppendChild(propElement);
						for (index = 0; index <= forbidden.Count-1; index++)
						{
							prop = forbidden[index] as TElWebDAVProperty;
							valueElement = Doc.CreateElementNS(prop.NS, AppendPrefix(prop.NS, prop.Name));
							propElement.AppendChild(valueElement);
						}
						
						propElement = Doc.CreateElement(AppendPrefix("DAV:", "status"));
						propElement.InnerXML = "HTTP/1.1 403 Forbidden";
						propStat.AppendChild(propElement);
					}
					
					// NotFound holds property info entries, not properties. They are reported by
					// name only, under 404.
					if (NotFound != null && NotFound.Count > 0)
					{
						propStat = Doc.CreateElement(AppendPrefix("DAV:", "propstat"));
						response.AppendChild(propStat);
						propElement = Doc.CreateElement(AppendPrefix("DAV:", "prop"));
						propStat.AppendChild(propElement);
						for (index = 0; index <= NotFound.Count-1; index++)
						{
							info = NotFound[index] as TElWebDAVPropertyInfo;
							valueElement = Doc.CreateElementNS(info.NS, AppendPrefix(info.NS, info.Name));
							propElement.AppendChild(valueElement);
						}
						
						propElement = Doc.CreateElement(AppendPrefix("DAV:", "status"));
						propElement.InnerXML = "HTTP/1.1 404 Not Found";
						propStat.AppendChild(propElement);
					}
					
				}
				finally
				{
					// forbidden is released on every pass. response is released only on a skip, so
					// a filtered-out resource returns nothing usable.
					object temp = forbidden;
					SBUtils.__Global.FreeAndNil(ref temp);
					forbidden = (ArrayList)temp;
					if (skip)
					{
						temp = response;
						SBUtils.__Global.FreeAndNil(ref temp);
						response = (TElXMLDOMElement)temp;
					}
					
				}
				
			}
			
			// When WithValues is false, the 200 group carries only the element names, with no
			// values read.
			return response;
		}


//----------------------------------------------------------------------------------------

		public TElXMLDOMElement CreatePropPatchResponse(TElXMLDOMDocument Doc, string URL, ArrayList List, TElStringList NewValues, TSBDisposableObjectList NotFound)
		{
			TElWebDAVProperty prop;
			TElXMLDOMElement propStat, propElement, element;
			string[] oldValues = null;
			string value = null;
			int failedIndex, index, newCount;
			bool readDone = false;
			TElXMLDOMElement response = null;
			
			// failedIndex stays -1 while every step succeeds. Otherwise it holds the List index of
			// the first property that failed to read, write or be removed.
			failedIndex = -1;
			newCount = NewValues.Count;
			// One saved slot per property in List, filled in the read pass and used for the
			// rollback.
			SBUtils.__Global.SetLength(ref oldValues, List.Count);
			
			try
			{
				// Every old value is read before anything changes. A read failure stops here with
				// readDone still false, so no rollback is attempted.
				for (index = 0; index <= List.Count-1; index++)
				{
					if (!(List[index] as TElWebDAVProperty).Read(URL, ref value))
					{
						failedIndex = index;
						break;
					}
					
					oldValues[index] = value;
				}
				
				if (failedIndex == -1)
				{
					readDone = true;
					// The first NewValues.Count entries of List are set to the matching new
					// values. This assumes NewValues has no more entries than List. A protected
					// property fails without Write being called.
					for (index = 0; index <= newCount-1; index++)
					{
						prop = List[index] as TElWebDAVProperty;
						if (prop.Protect || !prop.Write(URL, NewValues[index]))
						{
							failedIndex = index;
							break;
						}
						
					}
				}
				
				if (failedIndex == -1)
				{
					// The entries after the new values are removed. For example, with 5 properties
					// and 3 new values, indexes 0 to 2 are written and 3 to 4 are removed.
					for (index = newCount; index <= List.Count-1; index++)
					{
						prop = List[index] as TElWebDAVProperty;
						if (prop.Protect || !(List[index] as TElWebDAVProperty).Remove(URL))
						{
							failedIndex = index;
							break;
						}
						
					}
				}
				
			}
			finally
			{
				
				// The response is built in the finally block, after the read, write and remove
				// passes, so every outcome has its statuses assembled.
				response = Doc.CreateElementNS("DAV:", AppendPrefix("DAV:", "response"));
				propStat = Doc.CreateElement(AppendPrefix("DAV:", "href"));
				propStat.InnerXML = SBWebDAVCommon.__Global.URLEncodeEx(URL);
				response.AppendChild(propStat);
				
				if (failedIndex == -1)
				{
					// On success each property gets its own propstat with a 200 status.
					for (index = 0; index <= List.Count-1; index++)
					{
						propStat = Doc.CreateElement(AppendPrefix("DAV:", "propstat"));
						response.AppendChild(propStat);
						propElement = Doc.CreateElement(AppendPrefix("DAV:", "prop"));
						propStat.AppendChild(propElement);
						prop = List[index] as TElWebDAVProperty;
						element = Doc.CreateElementNS(prop.NS, AppendPrefix(prop.NS, prop.Name));
						propElement.AppendChild(element);
						element = Doc.CreateElement(AppendPrefix("DAV:", "status"));
						element.InnerXML = "HTTP/1.1 200 OK";
						propElement.AppendChild(element);
					}
					
				}
				else
				{
					// When every read succeeded, rolls back by writing the saved value to every
					// property in List, including those never reached. A failing restore moves
					// failedIndex to that index, and the 403 or 409 status is reported there.
					for (index = 0; readDone && index <= List.Count-1; index++)
					{
						if (!(List[index] as TElWebDAVProperty).Write(URL, oldValues[index]))
						{
							failedIndex = index;
							break;
						}
						
					}
					
					// On failure the property at failedIndex gets 403 if it is protected and 409
					// otherwise. Every other property gets 424. For example, a conflict at index 1
					// of 3 gives 424, 409, 424.
					for (index = 0; index <= List.Count-1; index++)
					{
						propStat = Doc.CreateElement(AppendPrefix("DAV:", "propstat"));
						response.AppendChild(propStat);
						propElement = Doc.CreateElement(AppendPrefix("DAV:", "prop"));
						propStat.AppendChild(propElement);
						prop = List[index] as TElWebDAVProperty;
						element = Doc.CreateElementNS(prop.NS, AppendPrefix(prop.NS, prop.Name));
						propElement.AppendChild(element);
						element = Doc.CreateElement(AppendPrefix("DAV:", "status"));
						propElement.AppendChild(element);
						if (index == failedIndex)
						{
							if ((List[failedIndex] as TElWebDAVProperty).Protect)
							{
								element.InnerXML = "HTTP/1.1 403 Forbidden";
							}
							else
							{
								element.InnerXML = "HTTP/1.1 409 Conflict";
							}
							
						}
						else
						{
							element.InnerXML = "HTTP/1.1 424 Failed Dependency";
						}
						
					}
					
				}
				
				// Here NotFound entries are cast to TElWebDAVProperty, unlike the info entries
				// that CreatePropertiesResponse expects.
				if (NotFound != null && NotFound.Count > 0)
				{
					propStat = Doc.CreateElement(AppendPrefix("DAV:", "propstat"));
					response.AppendChild(propStat);
					propElement = Doc.CreateElement(AppendPrefix("DAV:", "prop"));
					propStat.AppendChild(propElement);
					for (index = 0; index <= NotFound.Count-1; index++)
					{
						prop = NotFound[index] as TElWebDAVProperty;
						element = Doc.CreateElementNS(prop.NS, AppendPrefix(prop.NS, prop.Name));
						propElement.AppendChild(element);
					}
					
					propElement = Doc.CreateElement(AppendPrefix("DAV:", "status"));
					propElement.InnerXML = "HTTP/1.1 404 Not Found";
					propStat.AppendChild(propElement);
				}
				
				// Clears the saved values and the scratch string once the response is assembled.
				SBUtils.__Global.SetLength(ref oldValues, 0);
				oldValues = null;
				SBUtils.__Global.ReleaseString(ref value);
			}
		
			return response;
		}


//----------------------------------------------------------------------------------------

		public TElWebDAVProperty CreateEmptyProperty(string NS, string Name)
		{
			// Creates a property that has only a namespace and a name: the first argument is null
			// and every flag is false.
			TElWebDAVProperty prop = new TElWebDAVProperty(null, NS, Name, false, false, false, false, false, false, false, false);
			
			return prop;
		}


//----------------------------------------------------------------------------------------

		private static string RemoveDotSegments(string URL)
		{
			int index, count;
			// Works on the path part of the URL after slash normalisation. Each ".." found is cut
			// out, together with the '/' right after it when there is one, and the search repeats
			// until none is left.
			string path = SBWebDAVCommon.__Global.URLExtractPath(SBWebDAVCommon.__Global.URLFixSlashes(URL));
			index = SBStrUtils.__Global.StringIndexOf(path, "..");
			while (index >= 0)
			{
				int next = index+2;
				int length = (path != null) ? path.Length : 0;
				// Worked example: for "/a/../b", the ".." starts at index 3 and index 5 holds '/',
				// so three characters are removed, giving "/a/b". A trailing ".." at the end of
				// the path removes only two characters.
				if ((next <= length-1) && path[index+2] == '/')
				{
					count = 3;
				}
				else
				{
					count = 2;
				}
				
				path = SBStrUtils.__Global.StringRemove(path, index, count);
				index = SBStrUtils.__Global.StringIndexOf(path, "..");
			}
			
			return path;
		}


//----------------------------------------------------------------------------------------

		private static string GetACLErrorElementName(TSBWebDAVACLError ErrorCode)
		{
			string name = default(string);
			// Maps an ACL error code to the local name of the matching DAV error element.
			switch (ErrorCode)
			{
				case TSBWebDAVACLError.waeNoACEConflict: 
					name = "no-ace-conflict";
					break;
				case TSBWebDAVACLError.waeNoProtectedACEConflict: 
					name = "no-protected-ace-conflict";
					break;
				case TSBWebDAVACLError.waeNoInheritedACEConflict: 
					name = "no-inherited-ace-conflict";
					break;
				case TSBWebDAVACLError.waeLimitedNumberOfACEs: 
					name = "limited-number-of-aces";
					break;
				case TSBWebDAVACLError.waeDenyBeforeGrant: 
					name = "deny-before-grant";
					break;
				case TSBWebDAVACLError.waeGrantOnly: 
					name = "grant-only";
					break;
				case TSBWebDAVACLError.waeNoInvert: 
					name = "no-invert";
					break;
				case TSBWebDAVACLError.waeNoAbstract: 
					name = "no-abstract";
					break;
				case TSBWebDAVACLError.waeNoSupportedPrivilege: 
					name = "not-supported-privilege";
					break;
				case TSBWebDAVACLError.waeMissingRequiredPrincipal: 
					name = "missing-required-principal";
					break;
				case TSBWebDAVACLError.waeRecognizedPrincipal: 
					name = "recognized-principal";
					break;
				case TSBWebDAVACLError.wasAllowedPrincipal: 
					name = "allowed-principal";
					break;
			}
			// A code with no case here yields null.
			return name;
		}


//----------------------------------------------------------------------------------------

		public TElXMLDOMElement WriteProperties(TElXMLDOMDocument Doc, string URL, ArrayList List, TElStringList NewValues)
		{
			TElWebDAVProperty prop;
			TElXMLDOMElement propElement, element;
			int failedIndex, index;
			TElXMLDOMElement propStat = null;
			
			// Writes the properties in order and stops at the first one that is protected or
			// fails. Values already written are not restored. NewValues needs at least List.Count
			// entries.
			failedIndex = -1;
			try
			{
				for (index = 0; index <= List.Count-1; index++)
				{
					prop = List[index] as TElWebDAVProperty;
					if (prop.Protect || !prop.Write(URL, NewValues[index]))
					{
						failedIndex = index;
						break;
					}
					
				}
				
			}
			finally
			{
				
				// A single propstat is built only on failure. Each property gets its own prop
				// child, with a 403, 409 or 424 status chosen as in CreatePropPatchResponse.
				if (failedIndex >= 0)
				{
					propStat = Doc.CreateElementNS("DAV:", AppendPrefix("DAV:", "propstat"));
					
					for (index = 0; index <= List.Count-1; index++)
					{
						propElement = Doc.CreateElement(AppendPrefix("DAV:", "prop"));
						propStat.AppendChild(propElement);
						prop = List[index] as TElWebDAVProperty;
						element = Doc.CreateElementNS(prop.NS, AppendPrefix(prop.NS, prop.Name));
						propElement.AppendChild(element);
						element = Doc.CreateElement(AppendPrefix("DAV:", "status"));
						propElement.AppendChild(element);
						if (index == failedIndex)
						{
							if ((List[failedIndex] as TElWebDAVProperty).Protect)
							{
								element.InnerXML = "HTTP/1.1 403 Forbidden";
							}
							else
							{
								element.InnerXML = "HTTP/1.1 409 Conflict";
							}
							
						}
						else
						{
							element.InnerXML = "HTTP/1.1 424 Failed Dependency";
						}
						
					}
					
				}
				

			}
		
			// Returns null when every write succeeded, so the caller can use null to mean that
			// nothing needs to be reported.
			return propStat;
		}


//----------------------------------------------------------------------------------------

		public bool IsWellKnownURL(ref bool CardDAVURL, ref bool CalDAVURL)
		{
			// Both flags are always assigned. The comparison is an exact match against the current
			// request URL, so a trailing slash or a query string does not match.
			CardDAVURL = SBStrUtils.__Global.StringEquals(FCurrentRequest.URL, "/.well-known/carddav");
			CalDAVURL = SBStrUtils.__Global.StringEquals(FCurrentRequest.URL, "/.well-known/caldav");
			bool result = CardDAVURL || CalDAVURL;
			
			return result;
		}
		/// <summary>
		/// Pairs a server with a parsed If header in one value.
		/// </summary>
		private struct IfHeaderContext
		{
			public SBWebDAVServer.TElWebDAVServer Server;
			public SBWebDAVServer.TElWebDAVIfHeader Header;
		}
  
//----------------------------------------------------------------------------------------

	} // class TElWebDAVServer

//----------------------------------------------------------------------------------------

	public class TElWebDAVIfHeader : TSBDisposableBase
	{
		/// <summary>
		/// Path part of the request URL. Lists in the header that have no tag are bound to it.
		/// </summary>
		protected internal string FURL;
		/// <summary>
		/// Holds the parsed TElWebDAVIfResource objects, at most 256 of them. This header owns them
		/// and releases them in Destroy.
		/// </summary>
		protected internal ArrayList FList;

		protected internal TElWebDAVIfResource GetResourceByIndex(int Idx)
		{
			TElWebDAVIfResource resource = FList[Idx] as TElWebDAVIfResource;
			return resource;
		}


//----------------------------------------------------------------------------------------

		protected internal int GetResourceCount()
		{
			int count = FList.Count;
			return count;
		}


//----------------------------------------------------------------------------------------

		public TElWebDAVIfHeader(string URL)
		{
			// Only the path of URL is kept, so a tag and the request URL are compared by path.
			FURL = SBWebDAVCommon.__Global.URLExtractPath(URL);
			FList = new ArrayList();
		}


//----------------------------------------------------------------------------------------

		public override void Destroy()
		{
			TElWebDAVIfResource resource;
			int index;
			
			// Each resource is released before the list itself, and the base destructor runs last.
			for (index = 0; index <= FList.Count-1; index++)
			{
				resource = FList[index] as TElWebDAVIfResource;
				object temp = resource;
				SBUtils.__Global.FreeAndNil(ref temp);
				resource = (TElWebDAVIfResource)temp;
			}
			
			object list = FList;
			SBUtils.__Global.FreeAndNil(ref list);
			FList = (ArrayList)list;
			base.Destroy();
		}


//----------------------------------------------------------------------------------------

		private static int FindChar(string S, int Offset, char Ch)
		{
			int index;
			int result = -1;
			// Linear scan from Offset. It returns -1 when S is null, when Offset is at or past the
			// end, or when Ch does not occur.
			for (index = Offset; index <= ((S != null) ? S.Length : 0)-1; index++)
			{
				if (S[index] == Ch)
				{
					result = index;
					return result;
				}
				
			}
			
			return result;
		}


//----------------------------------------------------------------------------------------

		private string ExtractEnclosed(string S, ref int Offset, char Ch)
		{
			int start, end;
			string result = "";
			// Offset points at the opening delimiter. Spaces and tabs after it are skipped before
			// the search for the closing character Ch begins.
			for (start = Offset+1; (start <= ((S != null) ? S.Length : 0)-1) && (S[start] == ' ' || S[start] == '\t'); start++)
			{
			}
			
			end = FindChar(S, start, Ch);
			if (end >= 0)
			{
				result = SBWebDAVCommon.__Global.Substring(S, start, end-1);
				// On success Offset moves to the closing character, so the caller's loop increment
				// steps past it. When Ch is missing, "" is returned and Offset is unchanged.
				// Callers treat "" as a parse error.
				Offset = end;
			}
			
			return result;
		}


//----------------------------------------------------------------------------------------

		public bool Process(string S)
		{
			TElWebDAVIfResource resource;
			TSBWebDAVIfListType listType = TSBWebDAVIfListType.ltUnknown;
			string list, token;
			string tag = "";

			resource = null;
			for (int pos = 0; pos <= ((S != null) ? S.Length : 0)-1; pos++)
			{
				char ch = S[pos];
				if ( ch == '<') {
					tag = ExtractEnclosed(S, ref pos, '>');
					// An empty tag is rejected only while listType is still unknown, which means
					// before any tag has been seen.
					if (listType == TSBWebDAVIfListType.ltUnknown && tag == "")
					{
						return false;
					}
					else
					{
						listType = TSBWebDAVIfListType.ltTagged;
					}
				}
				else if ( ch == '(') {
					// tag keeps its last value, so a list that follows a tagged list is bound to
					// that tag's path and not to FURL.
					if (listType == TSBWebDAVIfListType.ltTagged)
					{
						listType = TSBWebDAVIfListType.ltNoTagged;
					}
					
					list = ExtractEnclosed(S, ref pos, ')');
					if (list == "")
					{
						return false;
					}
					
					// The 257th list makes parsing fail instead of growing FList further.
					if (FList.Count < 256)
					{
						if (tag == "")
						{
							resource = new TElWebDAVIfResource(FURL);
						}
						else
						{
							resource = new TElWebDAVIfResource(SBWebDAVCommon.__Global.URLExtractPath(tag));
						}
						
						FList.Add(resource);
					}
					else
					{
						return false;
					}
					
					// affirmative is cleared by a Not and set back to true after each state is
					// added, so Not applies only to the next condition.
					bool affirmative = true;
					for (int i = 0; i <= ((list != null) ? list.Length : 0)-1; i++)
					{
						char listCh = list[i];
						// A token in angle brackets becomes a lock-token state. A token in square
						// brackets becomes an etag state. An empty token in either form is
						// rejected.
						if ( listCh == '<') {
							token = ExtractEnclosed(list, ref i, '>');
							if (token == "")
							{
								return false;
							}
							
							resource.Add(new TElWebDAVIfState(TSBWebDAVIfStateType.stLockToken, affirmative, token));
							affirmative = true;
						}
						else if ( listCh == '[') {
							token = ExtractEnclosed(list, ref i, ']');
							if (token == "")
							{
								return false;
							}
							
							resource.Add(new TElWebDAVIfState(TSBWebDAVIfStateType.stEtag, affirmative, token));
							affirmative = true;
						}
						else if ( listCh == 'N') {
							// Not must be followed by its 'o' and 't' inside the list, and a
							// second Not before a condition is rejected. With i += 2 and the loop
							// increment, parsing resumes after the 't'.
							if (i+2 > list.Length-1 || list[i+1] != 'o' || list[i+2] != 't' || !affirmative)
							{
								return false;
							}
							
							affirmative = false;
							i += 2;
						}
						else if ( listCh == ' ' || listCh == '\t') {
						}
						else {
							return false;
						}
						
					}
				}
				else if ( ch == ' ' || ch == '\t') {
				}
				else {
					// Outside the lists only spaces and tabs may appear. A null or empty header
					// parses as true with no resources.
					return false;
				}
				
			}
			
			return true;
		}
		/// <summary>
		/// The request path this header was created for.
		/// </summary>
		public string URL
		{
			get { return FURL; }
		}


		//----------------------------------------------------------------------------------------
		
		
		[System.Runtime.CompilerServices.IndexerName("Resources")]
		public TElWebDAVIfResource this[int Index] 
		{ 
			get 
			{
				// Returns the resource at Index from FList, with no range check of its own.
				return GetResourceByIndex(Index);
			}
		}
	
		public int Count 
		{ 
			get 
			{
				// The number of parsed lists, which is also the number of resources.
				return GetResourceCount();
			}
		}

//----------------------------------------------------------------------------------------

	} // class TElWebDAVIfHeader

//----------------------------------------------------------------------------------------

	public class TElWebDAVCustomLockList : TSBDisposableBase
	{
		/// <summary>
		/// Every member of this class is empty or returns an empty result. A real lock store comes
		/// only from a subclass that overrides them.
		/// </summary>
		public TElWebDAVCustomLockList()
		{
		}
		public override void Destroy()
		{
			base.Destroy();
		}
		public virtual void Enter(bool ReadOnly)
		{
		}
		public virtual void Done()
		{
		}
		public virtual void Add(TElWebDAVLock Lock)
		{
		}
		public virtual void Remove(TElWebDAVLock Lock)
		{
		}
		/// <summary>
		/// The base version finds no lock for any token.
		/// </summary>
		public virtual TElWebDAVLock Find(string Token)
		{
			TElWebDAVLock result = null;
			return result;
		}
		/// <summary>
		/// Returns a new empty list on every call.
		/// </summary>
		public virtual ArrayList FindAll(string URL)
		{
			ArrayList result = new ArrayList();
			return result;
		}
		/// <summary>
		/// The base version leaves Handle unchanged and returns null, so a lookup loop ends at
		/// once.
		/// </summary>
		public virtual TElWebDAVLock FindFirst(ref object Handle, string URL)
		{
			TElWebDAVLock result = null;
			return result;
		}
		public virtual void FindClose(object Handle)
		{
		}
	} // class TElWebDAVCustomLockList

} // namespace SBWebDAVServer
