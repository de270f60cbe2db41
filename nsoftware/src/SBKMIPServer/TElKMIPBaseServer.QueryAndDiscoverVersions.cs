/*
 * Builds Query and Discover Versions results into the server's shared response message. Each
 * public method first writes its arguments to the global dumper when one is installed and its
 * level is not ddlError. It then appends one batch item to FResponseMessage with AddBatchItem,
 * fills that item from the arguments and checks it with IsSet. If IsSet fails, the item is removed
 * again before an EElKMIPError is thrown. FResponseMessage must be assigned before either method
 * is called, since both add to it and neither creates or clears it.
 */
using System;
using System.Collections.Generic;


using SBASN1Tree;
using SBConstants;
using SBUtils;
using SBBaseClasses;

using SBKMIPCommon;
using SBKMIPConstants;
using SBKMIPLocate;
using SBKMIPOperations;
using SBKMIPAttributes;
using SBKMIPMessage;


namespace SBKMIPServer
{
    /// <summary>
    /// Represents the base class of KMIP servers.<br />
    /// </summary>
    public abstract partial class TElKMIPBaseServer : TSBComponentBase {

        /// <summary>
        /// Response under construction, shared by Query and DiscoverVersions. Each call appends its
        /// own batch item and leaves earlier items in place. It is dereferenced without a null
        /// check, so it must be set before these methods run.
        /// </summary>
        protected internal TElKMIPResponseMessage FResponseMessage;

        /// <summary>Processes a <c>Query</c> operation request.</summary>
        /// <param name="ResultStatus">Specifies operation execution status</param>
        /// <param name="Operations">List of operations</param>
        /// <param name="ObjectTypes">Specifies type of KMIP objects</param>
        /// <param name="VendorIdentification">KMIP implementation's distinctive text string</param>
        /// <param name="ServerInformation">KMIP implementation's version text string</param>
        /// <param name="ApplicationNamespaces">Specifies namespaces for vendor-specific objects and attributes</param>
        /// <param name="ExtensionInformations">Specifies extensions defined in the specific KMIP implementation or listed in a profile specification</param>
        /// <param name="AttestationTypes">Specifies supported attestation mechanism</param>
        /// <param name="RNGParameters">Specifies recommended random number generator parameters</param>
        /// <param name="ProfileInformations">Specifies a profile name and corresponding version</param>
        /// <param name="ValidationInformations">Specifies a validation authority type, authority location, type, level, and validation certificate</param>
        /// <param name="CapabilityInformations">Specifies KMIP server capabilities</param>
        /// <param name="ClientRegistrationMethods">Specifies mechanism supported by KMIP client for out-of-band client registration</param>
        /// <param name="UniqueID">The identifier of response</param>
        /// <param name="MessageExtension">Indicates to the recepient a message's additional data</param>
        /// <param name="AsynchronousCorrelationValue">Correlates asynchronous response to corresponding request</param>
        public void Query(Int32 ResultStatus, Int32[] Operations = null,
                      Int32[] ObjectTypes = null,
                      String VendorIdentification = "",
                      String ServerInformation = "",
                      String[] ApplicationNamespaces = null,
                      TElKMIPExtensionInformationList ExtensionInformations = null,
                      Int32[] AttestationTypes = null,
                      TElKMIPRNGParametersList RNGParameters = null,
                      TElKMIPProfileInformationList ProfileInformations = null,
                      TElKMIPValidationInformationList ValidationInformations = null,
                      TElKMIPCapabilityInformationList CapabilityInformations = null,
                      Int32[] ClientRegistrationMethods = null,
                      byte[] UniqueID = null,
                      TElKMIPMessageExtension MessageExtension = null,
                      byte[] AsynchronousCorrelationValue = null)
        {
            // Logging is skipped when no dumper is installed or its level is ddlError. At any
            // other level every argument is written. Nothing in this block changes the response
            // built below it.
            if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlError)
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Query", "Creating response message with result for Query request");
                // ResultStatus is logged as its integer value through IntToStr.
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Query", "ResultStatus: " + SBStrUtils.__Global.IntToStr(ResultStatus));

                // Arrays are joined with ", " by writing every element but the last inside the
                // loop and the last one after it. For example, {1, 2, 3} gives "Operations: 1, 2,
                // 3", and a one-element array {5} skips the loop and gives "Operations: 5". The
                // Length > 0 test is what makes the Length - 1 index below valid.
                if (Operations != null && Operations.Length > 0)
                {
                    // The label is the start of the single log line that the loop extends.
                    String s = "Operations: ";

                    if (Operations != null) {
                        for (int i = 0; i < Operations.Length - 1; i++)
                        {
                            s = s + SBStrUtils.__Global.IntToStr(Operations[i]) + ", ";
                        }
                    }

                    // The last element is added outside the loop so that no separator trails the
                    // final value.
                    s = s + SBStrUtils.__Global.IntToStr(Operations[Operations.Length - 1]);

                    SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Query", s);
                }
                else
                    SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Query", "Operations: empty");

                // This uses the same join as Operations, and both a null and an empty array log
                // "ObjectTypes: empty".
                if (ObjectTypes != null && ObjectTypes.Length > 0)
                {
                    String s = "ObjectTypes: ";

                    if (ObjectTypes != null) {
                        for (int i = 0; i < ObjectTypes.Length - 1; i++)
                        {
                            s = s + SBStrUtils.__Global.IntToStr(ObjectTypes[i]) + ", ";
                        }
                    }

                    s = s + SBStrUtils.__Global.IntToStr(ObjectTypes[ObjectTypes.Length - 1]);

                    SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Query", s);
                }
                else
                    SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Query", "ObjectTypes: empty");
                
                // Strings are logged as given, so with the default empty arguments the line ends
                // right after the colon.
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Query", "Vendor Identification: " + VendorIdentification);
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Query", "Server Information: " + ServerInformation);

                // Namespaces are joined the same way, but they are appended as strings with no
                // IntToStr conversion.
                if (ApplicationNamespaces != null && ApplicationNamespaces.Length > 0)
                {
                    String s = "Application Namespaces: ";

                    if (ApplicationNamespaces != null) {
                        for (int i = 0; i < ApplicationNamespaces.Length - 1; i++)
                        {
                            s = s + ApplicationNamespaces[i] + ", ";
                        }
                    }

                    // An element that is null or empty adds nothing between its separators, and
                    // the line still ends without a trailing comma.
                    s = s + ApplicationNamespaces[ApplicationNamespaces.Length - 1];

                    SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Query", s);
                }
                else
                    SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Query", "Application Namespaces: empty");

                // Structured lists are logged one line per field, with no separator line between
                // entries. A null list and an empty list both log "NULL".
                if (ExtensionInformations != null && ExtensionInformations.Count > 0)
                {
                    SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Query", "Extension Informations:");

                    // The bound i <= Count - 1 visits indexes 0 through Count - 1, the same range
                    // as i < Count.
                    for (int i = 0; i <= ExtensionInformations.Count - 1; i++)
                    {
                        SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Query", "Name: " + ExtensionInformations[i].ExtensionName);
                        SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Query", "Tag: " + SBStrUtils.__Global.IntToStr(ExtensionInformations[i].ExtensionTag));
                        SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Query", "Type: " + SBStrUtils.__Global.IntToStr(ExtensionInformations[i].ExtensionType));
                    }
                }
                else
                    SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Query", "Extension Informations: NULL");

                // Attestation types use the same comma join and the same "empty" text for null or
                // zero-length arrays.
                if (AttestationTypes != null && AttestationTypes.Length > 0)
                {
                    String s = "Attestation Types: ";

                    if (AttestationTypes != null) {
                        for (int i = 0; i < AttestationTypes.Length - 1; i++)
                        {
                            s = s + SBStrUtils.__Global.IntToStr(AttestationTypes[i]) + ", ";
                        }
                    }

                    s = s + SBStrUtils.__Global.IntToStr(AttestationTypes[AttestationTypes.Length - 1]);

                    SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Query", s);
                }
                else
                    SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Query", "Attestation Types: empty");

                // Each RNG parameters entry writes eight lines. The enumerated and length fields
                // go through IntToStr, and PredictionResistance goes through SBBoolToStr.
                if (RNGParameters != null && RNGParameters.Count > 0)
                {
                    SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Query", "RNG Parameters:");

                    for (int i = 0; i <= RNGParameters.Count - 1; i++)
                    {
                        SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Query", "RNG Algorithm: " + SBStrUtils.__Global.IntToStr(RNGParameters[i].RNGAlgorithm));
                        SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Query", "Cryptographic Algorithm: " + SBStrUtils.__Global.IntToStr(RNGParameters[i].CryptographicAlgorithm));
                        SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Query", "Cryptographic Length: " + SBStrUtils.__Global.IntToStr(RNGParameters[i].CryptographicLength));
                        SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Query", "Hashing Algorithm: " + SBStrUtils.__Global.IntToStr(RNGParameters[i].HashingAlgorithm));
                        SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Query", "DRBG Algorithm: " + SBStrUtils.__Global.IntToStr(RNGParameters[i].DRBGAlgorithm));
                        SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Query", "Recommended Curve: " + SBStrUtils.__Global.IntToStr(RNGParameters[i].RecommendedCurve));
                        SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Query", "FIPS186 Variation: " + SBStrUtils.__Global.IntToStr(RNGParameters[i].FIPS186Variation));
                        SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Query", "Prediction Resistance: " + SBUtils.__Global.SBBoolToStr(RNGParameters[i].PredictionResistance));
                    }
                }
                else
                    SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Query", "RNG Parameters: NULL");

                // Profile entries write three lines each, and a null or empty list logs "NULL".
                if (ProfileInformations != null && ProfileInformations.Count > 0)
                {
                    SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Query", "Profile Informations:");

                    for (int i = 0; i <= ProfileInformations.Count - 1; i++)
                    {
                        // ProfileName is an integer, so it is logged as a number, while ServerURI
                        // is concatenated directly as text.
                        SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Query", "Profile Name: " + SBStrUtils.__Global.IntToStr(ProfileInformations[i].ProfileName));
                        SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Query", "Server URI: " + ProfileInformations[i].ServerURI);
                        SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Query", "Server Port: " + SBStrUtils.__Global.IntToStr(ProfileInformations[i].ServerPort));
                    }
                }
                else
                    SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Query", "Profile Informations: NULL");

                if (ValidationInformations != null && ValidationInformations.Count > 0)
                {
                    SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Query", "Validation Informations:");

                    for (int i = 0; i <= ValidationInformations.Count - 1; i++)
                    {
                        // Each validation entry writes ten lines. Country, the URIs and the
                        // certificate identifier are concatenated as strings, and the numeric
                        // fields use IntToStr.
                        SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Query", "Authority Type: " + SBStrUtils.__Global.IntToStr(ValidationInformations[i].ValidationAuthorityType));
                        SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Query", "Authority Country: " + ValidationInformations[i].ValidationAuthorityCountry);
                        SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Query", "Authority URI: " + ValidationInformations[i].ValidationAuthorityURI);
                        SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Query", "Version Major: " + SBStrUtils.__Global.IntToStr(ValidationInformations[i].ValidationVersionMajor));
                        SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Query", "Version Minor: " + SBStrUtils.__Global.IntToStr(ValidationInformations[i].ValidationVersionMinor));
                        SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Query", "Type: " + SBStrUtils.__Global.IntToStr(ValidationInformations[i].ValidationType));
                        SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Query", "Level: " + SBStrUtils.__Global.IntToStr(ValidationInformations[i].ValidationLevel));
                        SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Query", "Certificate Identifier: " + ValidationInformations[i].ValidationCertificateIdentifier);
                        SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Query", "Certificate URI: " + ValidationInformations[i].ValidationCertificateURI);
                        SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Query", "Vendor URI: " + ValidationInformations[i].ValidationVendorURI);
                    }
                }
                else
                    SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Query", "Validation Informations: NULL");

                // Each capability entry writes seven lines: the three capability flags through
                // SBBoolToStr and the four mode and algorithm fields through IntToStr.
                if (CapabilityInformations != null && CapabilityInformations.Count > 0)
                {
                    SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Query", "Capability Informations:");

                    for (int i = 0; i <= CapabilityInformations.Count - 1; i++)
                    {
                        SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Query", "Streaming Capability: " + SBUtils.__Global.SBBoolToStr(CapabilityInformations[i].StreamingCapability));
                        SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Query", "Asynchronous Capability: " + SBUtils.__Global.SBBoolToStr(CapabilityInformations[i].AsynchronousCapability));
                        SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Query", "Attestation Capability: " + SBUtils.__Global.SBBoolToStr(CapabilityInformations[i].AttestationCapability));
                        SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Query", "Unwrap Mode: " + SBStrUtils.__Global.IntToStr(CapabilityInformations[i].UnwrapMode));
                        SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Query", "Destroy Action: " + SBStrUtils.__Global.IntToStr(CapabilityInformations[i].DestroyAction));
                        SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Query", "Shredding Algorithm: " + SBStrUtils.__Global.IntToStr(CapabilityInformations[i].ShreddingAlgorithm));
                        SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Query", "RNG Mode: " + SBStrUtils.__Global.IntToStr(CapabilityInformations[i].RNGMode));
                    }
                }
                else
                    SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Query", "Capability Informations: NULL");

                // Registration methods use the same comma join as the other integer arrays.
                if (ClientRegistrationMethods != null && ClientRegistrationMethods.Length > 0)
                {
                    String s = "Client Registration Methods: ";

                    if (ClientRegistrationMethods != null) {
                        for (int i = 0; i < ClientRegistrationMethods.Length - 1; i++)
                        {
                            s = s + SBStrUtils.__Global.IntToStr(ClientRegistrationMethods[i]) + ", ";
                        }
                    }

                    s = s + SBStrUtils.__Global.IntToStr(ClientRegistrationMethods[ClientRegistrationMethods.Length - 1]);

                    SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Query", s);
                }
                else
                    SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Query", "Client Registration Methods: empty");

                // The heading is written at ddlDebug, but the bytes themselves go out at
                // ddlExcessive, a separate detail level.
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Query", "UniqueID:");
                // A null UniqueID is passed with a count of 0 instead of being dereferenced for
                // its length.
                SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlExcessive, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Query", UniqueID, 0, (UniqueID != null) ? UniqueID.Length : 0);

                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Query", "Asynchronous Correlation Value:");
                // The ternary keeps a null correlation value from being dereferenced, as it does
                // for UniqueID.
                SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlExcessive, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "Query", AsynchronousCorrelationValue, 0, (AsynchronousCorrelationValue != null) ? AsynchronousCorrelationValue.Length : 0);
            }
            
            // AddBatchItem returns the index of the new item, and every later step reaches that
            // item through the message's indexer. The item is cast to TElKMIPQueryResponse with
            // as, so this first argument must produce that type. Otherwise as yields null and the
            // first member access throws NullReferenceException, and the item stays in the
            // message.
            int i1 = FResponseMessage.AddBatchItem(24, ResultStatus);

            // UniqueID is assigned unconditionally, so a null argument is stored as null.
            FResponseMessage[i1].UniqueID = UniqueID;

            // Adding Operations
            if (Operations != null)
            {
                // Array elements are added one at a time through the response's Add methods,
                // keeping their given order. A null or empty array adds nothing.
                for (int i = 0; i < Operations.Length; i++) {
                    (FResponseMessage[i1] as TElKMIPQueryResponse).AddOperation(Operations[i]);
                }
            }
            // eof Adding Operations
            
            // Adding Object Types
            if (ObjectTypes != null)
            {
                // Object types follow the same rule: a null array skips the loop, and the order is
                // kept.
                for (int i = 0; i < ObjectTypes.Length; i++) {
                    (FResponseMessage[i1] as TElKMIPQueryResponse).AddObjectType(ObjectTypes[i]);
                }
            }
            // eof Adding Object Types

            (FResponseMessage[i1] as TElKMIPQueryResponse).VendorIdentification = VendorIdentification;

            (FResponseMessage[i1] as TElKMIPQueryResponse).ServerInformation = ServerInformation;

            // Adding Application Namespaces
            if (ApplicationNamespaces != null)
            {
                // Namespaces go straight into the ApplicationNamespaces collection with Add rather
                // than through a dedicated Add method.
                for (int i = 0; i < ApplicationNamespaces.Length; i++) {
                    (FResponseMessage[i1] as TElKMIPQueryResponse).ApplicationNamespaces.Add(ApplicationNamespaces[i]);
                }
            }
            // eof Adding Application Namespaces

            (FResponseMessage[i1] as TElKMIPQueryResponse).ExtensionInformations.Assign(ExtensionInformations);

            // Adding Attestation Types
            if (AttestationTypes != null)
            {
                // Attestation types are appended in order, and a null array leaves the response's
                // collection untouched.
                for (int i = 0; i < AttestationTypes.Length; i++) {
                    (FResponseMessage[i1] as TElKMIPQueryResponse).AddAttestationType(AttestationTypes[i]);
                }
            }
            // eof Adding Attestation Types

            (FResponseMessage[i1] as TElKMIPQueryResponse).RNGParameters.Assign(RNGParameters);
            (FResponseMessage[i1] as TElKMIPQueryResponse).ProfileInformations.Assign(ProfileInformations);
            (FResponseMessage[i1] as TElKMIPQueryResponse).ValidationInformations.Assign(ValidationInformations);
            (FResponseMessage[i1] as TElKMIPQueryResponse).CapabilityInformations.Assign(CapabilityInformations);

            // Adding ClientRegistrationMethods
            if (ClientRegistrationMethods != null)
            {
                // Registration methods are appended in order. The structured lists above are
                // copied with Assign instead, and Assign is called even when its argument is null.
                for (int i = 0; i < ClientRegistrationMethods.Length; i++) {
                    (FResponseMessage[i1] as TElKMIPQueryResponse).AddClientRegistrationMethod(ClientRegistrationMethods[i]);
                }
            }
            // eof Adding ClientRegistrationMethods

            if (MessageExtension != null)
                FResponseMessage[i1].MessageExtension = MessageExtension;

            // The correlation value is written even when null. MessageExtension just above, by
            // contrast, is set only for a non-null argument, so a null MessageExtension leaves the
            // item's own value in place.
            FResponseMessage[i1].AsynchronousCorrelationValue = AsynchronousCorrelationValue;
            
            // IsSet is the only validation in this method. It runs after every field has been
            // assigned, so whatever it checks sees the final values from this call.
            if (!FResponseMessage[i1].IsSet())
            {
                // The item is removed before the throw, so a failed call leaves FResponseMessage
                // holding the same items it had before the call.
                FResponseMessage.RemoveBatchItem(i1);
                // The arguments are not kept anywhere after the failure, so a caller must call
                // Query again with the missing values.
                throw new EElKMIPError("Required parameters are not specified");
            }
        }

        /// <summary>Processes a <c>Discover Versions</c> operation request.</summary>
        /// <param name="ResultStatus">Specifies operation execution status</param>
        /// <param name="ProtocolVersions">Supported version of KMIP</param>
        /// <param name="UniqueID">The identifier of response</param>
        /// <param name="MessageExtension">Indicates to the recepient a message's additional data</param>
        /// <param name="AsynchronousCorrelationValue">Correlates asynchronous response to corresponding request</param>        
        public void DiscoverVersions(
        Int32 ResultStatus, 
        TElKMIPProtocolVersionList ProtocolVersions = null, 
        byte[] UniqueID = null, 
        TElKMIPMessageExtension MessageExtension = null, 
        byte[] AsynchronousCorrelationValue = null)
        {
            // This is the same logging gate as in Query. Only the status, protocol versions,
            // identifier and correlation value are written.
            if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlError)
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "DiscoverVersions", "Creating response message with result for Discover Versions request");
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "DiscoverVersions", "ResultStatus: " + SBStrUtils.__Global.IntToStr(ResultStatus));

                // Each version writes a Major line and a Minor line. For example, a list holding
                // 1.4 and 2.0 logs Major: 1, Minor: 4, Major: 2, Minor: 0. A null or empty list
                // logs "Protocol Versions: NULL".
                if (ProtocolVersions != null && ProtocolVersions.Count > 0)
                {
                    SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "DiscoverVersions", "Protocol Versions:");

                    // The loop covers indexes 0 through Count - 1, one pair of lines per entry.
                    for (int i = 0; i <= ProtocolVersions.Count - 1; i++)
                    {
                        SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "DiscoverVersions", "Major: " + SBStrUtils.__Global.IntToStr(ProtocolVersions[i].Major));
                        SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "DiscoverVersions", "Minor: " + SBStrUtils.__Global.IntToStr(ProtocolVersions[i].Minor));
                    }
                }
                else
                    SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "DiscoverVersions", "Protocol Versions: NULL");

                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "DiscoverVersions", "UniqueID:");
                // Raw bytes are written at ddlExcessive with a count of 0 for a null array, as in
                // Query.
                SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlExcessive, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "DiscoverVersions", UniqueID, 0, (UniqueID != null) ? UniqueID.Length : 0);

                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "DiscoverVersions", "Asynchronous Correlation Value:");
                SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlExcessive, "KMIPServer", "SBKMIPServer", "TElKMIPBaseServer", "DiscoverVersions", AsynchronousCorrelationValue, 0, (AsynchronousCorrelationValue != null) ? AsynchronousCorrelationValue.Length : 0);
            }
            
            // This is the index of the new batch item. The cast to TElKMIPDiscoverVersionsResponse
            // on the following lines relies on this first argument producing that type.
            int i1 = FResponseMessage.AddBatchItem(30, ResultStatus);

            // UniqueID is stored without a null check, as in Query. ProtocolVersions is copied in
            // next with Assign, which is also called when the argument is null.
            FResponseMessage[i1].UniqueID = UniqueID;
            
            (FResponseMessage[i1] as TElKMIPDiscoverVersionsResponse).ProtocolVersions.Assign(ProtocolVersions);
            
            // Only a non-null extension overwrites the item's value.
            if (MessageExtension != null)
                FResponseMessage[i1].MessageExtension = MessageExtension;

            // The correlation value is assigned unconditionally, so null is stored as given.
            FResponseMessage[i1].AsynchronousCorrelationValue = AsynchronousCorrelationValue;
            
            // This is the same completeness check as in Query. On failure the item is removed
            // first and then EElKMIPError is thrown, leaving the message as it was before the
            // call.
            if (!FResponseMessage[i1].IsSet())
            {
                FResponseMessage.RemoveBatchItem(i1);
                throw new EElKMIPError("Required parameters are not specified");
            }
        }

    }
    
}
