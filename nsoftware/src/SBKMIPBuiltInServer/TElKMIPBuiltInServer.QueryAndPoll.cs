/*
 * Handles the KMIP requests that ask the server about itself or about asynchronous work: query,
 * protocol version discovery, cancel and poll. When a global dumper exists and its level is
 * non-zero, each handler first logs the request. It then builds the reply data and hands it to the
 * Query, DiscoverVersions or FailureResponse method to be sent. The Success flag, passed by
 * reference, tells the caller whether a normal reply was produced. Query answers from fixed code
 * tables, discovery only offers protocol version 1.3, and cancel and poll always answer with a
 * failure.
 */
using SBUtils;

using SBConstants;
using SBASN1;
using SBASN1Tree;
using SBDateTime;
using SBSimpleBuffer;
using SBPublicKeyCrypto;
using SBCustomCertStorage;
using SBX509;
using SBX520Attributes;
using SBPKCS10;
using SBCertStoreX509;
using SBCertificateValidation;
using SBAttributeValueUtils;
using SBVerifySignedDataCore;
using SBCryptoProvider;
using SBCertificateValidationInfo;
using SBRDN;
using SBPKCS8;
using SBCertificateValidity;
using _SBKMIPBlobUtils_CS;

using SBKMIPBuiltInServer;
using SBKMIPOperations;
using SBKMIPCommon;
using SBKMIPMessages;
using SBKMIPAttributes;
using SBKMIPServer;

namespace SBKMIPBuiltInServer
{
  public partial class TElKMIPBuiltInServer : TElKMIPBaseServer
  {
    /// <summary>
    /// Answers a query request by filling only the sections the client asked for and sending them
    /// in one Query reply. Success is true once the arrays are reset, before any reply is built.
    /// </summary>
    protected internal override void DoQuery(TElKMIPQueryRequest RequestOperation, ref bool Success)
    {
      int i;
      int[] BQueryFunctions = null;
      int[] BOperations = null;
      string SVendorIdentification, SServerName;
      string[] SInformationProviderList = null;
      TElKMIPExtensionInformationList ExtensionInformationList;
      int[] BObjectTypes = null;
      TElKMIPRNGParametersList RNGParametersList;
      TElKMIPProfileInformationList ProfileInformationList;
      TElKMIPValidationInformationList ValidationInformationList;
      TElKMIPCapabilityInformationList CapabilityInformationList;
      int[] BProfiles = null;

      if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != 0))
      {
        SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DoQuery",
          "Execution of the request to interrogate the server to determine its capabilities and/or protocol mechanisms");

        // With no function codes the log says so instead of indexing into an empty request.
        if (RequestOperation.QueryFunctionCount > 0)
        {
          string s = "Query Functions: ";
          // Every code but the last gets a trailing separator, so codes 1 and 2 log as "Query
          // Functions: 1, 2" with no comma at the end.
          for (i = 0; i <= RequestOperation.QueryFunctionCount - 2; i++)
            s += SBStrUtils.__Global.IntToStr(RequestOperation[i]) + ", ";
          s += SBStrUtils.__Global.IntToStr(RequestOperation[RequestOperation.QueryFunctionCount - 1]);
          SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DoQuery", s);
        }
        else
          SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DoQuery",
            "Query Functions: empty");
      }

      Success = true;

      // Each reply field starts empty, so any section the client did not request goes back as an
      // empty array or string rather than null.
      SBUtils.__Global.SetLength(ref BOperations, 0);

      SBUtils.__Global.SetLength(ref BQueryFunctions, 0);

      SVendorIdentification = "";

      SServerName = "";

      SBUtils.__Global.SetLength(ref SInformationProviderList, 0);

      SBUtils.__Global.SetLength(ref BObjectTypes, 0);

      SBUtils.__Global.SetLength(ref BProfiles, 0);

      // The list objects start as null, so the finally block frees only those that were actually
      // created.
      ExtensionInformationList = null;

      RNGParametersList = null;

      ProfileInformationList = null;

      ValidationInformationList = null;
      CapabilityInformationList = null;
      try
      {
        // Codes are handled in the order the client sent them. A code with no case here is skipped
        // without error. A repeated code rebuilds the same array with the same contents, so
        // duplicates do not grow the reply.
        for (int p = 0; p <= RequestOperation.QueryFunctionCount - 1; p++)
        {
          switch (RequestOperation[p])
          {
            case 1:
              // The 34 operation codes are not in numeric order (29 comes after 4, and 30 after
              // 24), and they are sent in exactly the order written here.
              SBUtils.__Global.SetLength(ref BOperations, 34);
              BOperations[0] = 1;
              BOperations[1] = 2;
              BOperations[2] = 3;
              BOperations[3] = 4;
              BOperations[4] = 29;
              BOperations[5] = 5;
              BOperations[6] = 6;
              BOperations[7] = 7;
              BOperations[8] = 8;
              BOperations[9] = 9;
              BOperations[10] = 10;
              BOperations[11] = 11;
              BOperations[12] = 12;
              BOperations[13] = 13;
              BOperations[14] = 14;
              BOperations[15] = 15;
              BOperations[16] = 16;
              BOperations[17] = 18;
              BOperations[18] = 19;
              BOperations[19] = 20;
              BOperations[20] = 21;
              BOperations[21] = 22;
              BOperations[22] = 24;
              BOperations[23] = 30;
              BOperations[24] = 23;
              BOperations[25] = 31;
              BOperations[26] = 32;
              BOperations[27] = 33;
              BOperations[28] = 34;
              BOperations[29] = 35;
              BOperations[30] = 36;
              BOperations[31] = 37;
              BOperations[32] = 38;
              BOperations[33] = 39;
              break;
            case 2:
              // Query function code 2 fills the list of query functions, which holds four codes.
              SBUtils.__Global.SetLength(ref BQueryFunctions, 4);
              BQueryFunctions[0] = 1;
              BQueryFunctions[1] = 2;
              BQueryFunctions[2] = 3;
              BQueryFunctions[3] = 4;
              break;
            case 7:
              // Query function code 7 fills the object type list rather than a list of its own
              // kind.
              SBUtils.__Global.SetLength(ref BObjectTypes, 3);
              BObjectTypes[0] = 1;
              BObjectTypes[1] = 2;
              BObjectTypes[2] = 3;
              break;
          }
        }
        // All collected fields go out in a single call, and the request's UniqueID ties the reply
        // to the operation it answers.
        this.Query(0, BOperations, BQueryFunctions, SVendorIdentification, SServerName, SInformationProviderList, ExtensionInformationList, BObjectTypes, RNGParametersList, ProfileInformationList, ValidationInformationList, CapabilityInformationList, BProfiles, RequestOperation.UniqueID, null, null);
      }
      finally
      {
        // The finally block runs even when Query throws, so any list object that was created is
        // released and its variable is left as null.
        if (ExtensionInformationList != null)
        {
          object o = ExtensionInformationList;
          SBUtils.__Global.FreeAndNil(ref o);
          ExtensionInformationList = (TElKMIPExtensionInformationList)o;
        }

        if (RNGParametersList != null)
        {
          object o = RNGParametersList;
          SBUtils.__Global.FreeAndNil(ref o);
          RNGParametersList = (TElKMIPRNGParametersList)o;
        }

        if (ProfileInformationList != null)
        {
          object o = ProfileInformationList;
          SBUtils.__Global.FreeAndNil(ref o);
          ProfileInformationList = (TElKMIPProfileInformationList)o;
        }

        if (ValidationInformationList != null)
        {
          object o = ValidationInformationList;
          SBUtils.__Global.FreeAndNil(ref o);
          ValidationInformationList = (TElKMIPValidationInformationList)o;
        }

        if (CapabilityInformationList != null)
        {
          object o = CapabilityInformationList;
          SBUtils.__Global.FreeAndNil(ref o);
          CapabilityInformationList = (TElKMIPCapabilityInformationList)o;
        }
      }
    }

    /// <summary>
    /// Answers a Discover Versions request. It offers protocol version 1.3 only if the client
    /// listed it, or offers it by default when the client listed nothing.
    /// </summary>
    protected internal override void DoDiscoverVersions(TElKMIPDiscoverVersionsRequest RequestOperation, ref bool Success)
    {
      int i, j;
      TElKMIPProtocolVersionList ServerProtocolVersions;

      // Each requested version is logged on its own line as Major.Minor, for example "1.3".
      if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != 0))
      {
        SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DoDiscoverVersions",
          "Execution of the request to determine a list of protocol versions that is supported by the server");

        if (RequestOperation.ProtocolVersions.Count > 0)
        {
          SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DoDiscoverVersions",
            "Protocol Versions:");

          for (i = 0; i <= RequestOperation.ProtocolVersions.Count - 1; i++)
            SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DoDiscoverVersions",
              SBStrUtils.__Global.IntToStr(RequestOperation.ProtocolVersions[i].Major) + "." + SBStrUtils.__Global.IntToStr(RequestOperation.ProtocolVersions[i].Minor));
        }
        else
          SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DoDiscoverVersions",
              "Protocol Versions: empty");
      }

      /* Failure by default */
      Success = false;

      // The list is created before the try block so that the finally block can always free it.
      ServerProtocolVersions = new TElKMIPProtocolVersionList();
      try
      {
        if (RequestOperation.ProtocolVersions.Count > 0)
        {
          for (i = 0; i <= RequestOperation.ProtocolVersions.Count - 1; i++)
          {
            // Versions other than 1.3 are skipped, so a client that omits 1.3 gets an empty
            // version list. A client that lists 1.3 twice gets it back twice.
            if ((RequestOperation.ProtocolVersions[i].Major == 1) && (RequestOperation.ProtocolVersions[i].Minor == 3))
            {
              j = ServerProtocolVersions.Add();
              ServerProtocolVersions[j].Major = 1;
              ServerProtocolVersions[j].Minor = 3;
            }
          }
        }
        else
        {
          // An empty request means the client wants every supported version, which here is only
          // 1.3.
          j = ServerProtocolVersions.Add();
          ServerProtocolVersions[j].Major = 1;
          ServerProtocolVersions[j].Minor = 3;
        }
        // Success is set to true only after this call returns. If it throws, Success stays false
        // and the finally block still frees the list.
        DiscoverVersions(0, ServerProtocolVersions, RequestOperation.UniqueID, null, null);

        /* Discover Versions operation succeeded */
        Success = true;
      }
      finally
      {
        // The list is passed to FreeAndNil through an object variable because a ref argument must
        // have that exact type; the result is then cast back.
        object o = ServerProtocolVersions;
        SBUtils.__Global.FreeAndNil(ref o);
        ServerProtocolVersions = (TElKMIPProtocolVersionList)o;
      }
    }

    /// <summary>
    /// Answers a Cancel request by logging its correlation value and then always sending a failure
    /// response, so Success is never set to true.
    /// </summary>
    protected internal override void DoCancel(TElKMIPCancelRequest RequestOperation, ref bool Success)
    {
      if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != 0))
      {
        SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DoCancel",
          "Execution of the request to cancel an outstanding asynchronous operation");

        SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DoCancel",
          "Asynchronous Correlation Value:");
        // A null correlation value is logged with length 0 instead of reading Length from null.
        SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DoCancel", RequestOperation.AsyncCorrelationValue, 0,
          (RequestOperation.AsyncCorrelationValue != null) ? RequestOperation.AsyncCorrelationValue.Length : 0);
      }

      /* Failure by default */
      Success = false;

      /* Cancel operation is not supported by current version of server */
      FailureResponse(RequestOperation.Operation, 5, "Operation not supported", null, null);
    }

    /// <summary>
    /// Answers a Poll request the same way as Cancel: it logs the correlation value and then always
    /// fails with the same result code and message.
    /// </summary>
    protected internal override void DoPoll(TElKMIPPollRequest RequestOperation, ref bool Success)
    {
      if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != 0))
      {
        SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DoPoll",
          "Execution of the request to poll the server in order to obtain the status of an outstanding asynchronous operation");

        SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DoPoll",
          "Asynchronous Correlation Value:");
        SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPBuiltInServer", "TElKMIPBuiltInServer", "DoPoll", RequestOperation.AsyncCorrelationValue, 0,
          (RequestOperation.AsyncCorrelationValue != null) ? RequestOperation.AsyncCorrelationValue.Length : 0);
      }

      /* Failure by default */
      Success = false;

      /* Poll operation is not supported by current version of server */
      FailureResponse(RequestOperation.Operation, 5, "Operation not supported", null, null);
    }
  }
}
