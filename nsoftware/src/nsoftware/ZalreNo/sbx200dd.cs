/*
 * Signs Office-family documents (binary, Open XML, XPS and OpenDocument) by opening the input into
 * a working stream, attaching a signature handler chosen by the document's format, and writing the
 * result to a file, a caller stream or an in-memory byte array. Local signing, external signing
 * and async-begin share one body, which differs in how the hash gets signed. External signing
 * passes each hash to the owner's event, and async-begin returns a serialized request state
 * instead. Each run goes through bp (open), the handler work, then i (close and save) and the z
 * hook. SignAsyncEnd reopens the saved output and completes its last signature with a reply.
 */
using System;

namespace nsoftware.ZalreNo
{
	[sbx200hn("OfficeQuickSigner", 4359, "")]
	public class sbx200dd : sbx200c9
	{
		/// <summary>
		/// Set by x only when the owner is an sbx200dc. It stays null otherwise, and c then returns
		/// an empty signature.
		/// </summary>
		protected sbx200dc axh;
		/// <summary>
		/// Working temp-file path built by bo. h deletes the file at the end of every run, whether
		/// or not output was saved.
		/// </summary>
		protected string axi;
		protected string axj;
		protected System.IO.Stream axk;
		/// <summary>
		/// Result bytes. They are reset to empty at the start of a and filled by h only when
		/// neither an output filename nor an output stream is set.
		/// </summary>
		protected byte[] axl;
		protected sbx200v axm;
		/// <summary>
		/// Owned collection of extra certificates, created in the constructor and freed in a9.
		/// </summary>
		protected sbx200t axn;
		/// <summary>
		/// Either points at axn or is null. bv returns null after the collection has been cleared
		/// through e.
		/// </summary>
		protected sbx200t axo;
		/// <summary>
		/// Signature-type code, kept within 0..5 by j(int). bq matches it against the document
		/// format, and the value 1 selects the CryptoAPI handler for binary documents.
		/// </summary>
		protected int axp;
		protected string axq;
		protected bool axr;
		protected bool axs;
		protected bool axt;
		protected bool axu;
		protected string axv;
		protected string axw;
		protected System.DateTime axx;
		protected System.DateTime axy;
		protected sbx200aa axz;
		/// <summary>
		/// True only during external signing. The prepare-signature callback reads it to decide
		/// whether to hook remote signing.
		/// </summary>
		protected bool aya;

		/// <summary>
		/// Routes a typed reference through the object-based helper and casts the result back, so
		/// the helper can reset the caller's variable.
		/// </summary>
		private static void FreeObject<T>(ref T obj) where T : class
		{
			object temp = obj;
			sbx200hu.a(ref temp);
			obj = (T)temp;
		}

		/// <summary>
		/// Leaves axh untouched for any other owner type.
		/// </summary>
		protected virtual void x(object owner)
		{
			if (owner is sbx200dc)
				axh = (sbx200dc)owner;
		}

		/// <summary>
		/// Shared body of local, external and async-begin signing. Inputs must be exactly one of
		/// filename, stream or byte array, and outputs at most one of filename or stream. A
		/// certificate with a private key is only required for plain local signing. The returned
		/// state is set only by async-begin signing and stays null otherwise.
		/// </summary>
		protected SBDC.TElDCAsyncState a(bool externalSign, bool asyncSign)
		{
			SBDC.TElDCAsyncState asyncState = null;
			aya = externalSign;
			// Byte input counts only when non-empty. With no filename, no stream and a null or
			// zero-length array, the call is rejected.
			if (sbx200hu.u(awr) && awt == null && (aws == null || aws.Length == 0))
				sbx200hu.b(1048578, "Neither input filename nor an input stream have been provided");
			if (!sbx200hu.u(awr) && awt != null)
				sbx200hu.b(1048578, "Either input filename or input stream should be specified, but not both");
			if (!sbx200hu.u(awr) && !System.IO.File.Exists(awr))
				sbx200hu.b(24117249, "The input file does not exist");
			if (!sbx200hu.u(axj) && axk != null)
				sbx200hu.b(1048578, "Either output filename or output stream should be specified, but not both");

            // Should not require certificates for async signing
            if (!aya && !asyncSign)
            {
                if ((axm == null) || (axm.bj() == null))
                    sbx200hu.b(1048578, "No signing certificate is provided");

                if (!axm.bj().PrivateKeyExists)
                    sbx200hu.b(1048581, "The certificate does not have an associated private key");
            }

			// Clears output from a previous run, so bt never returns stale bytes when this run
			// writes to a file or stream.
			axl = sbx200hu.g();
			bool success = false;
			SBOfficeSecurity.TElOfficeBinaryCryptoAPISignatureHandler binaryCapiHandler = null;
			SBOfficeSecurity.TElOfficeBinaryXMLSignatureHandler binaryXmlHandler = null;
			SBOfficeSecurity.TElOfficeOpenXMLSignatureHandler openXmlHandler = null;
			SBOfficeSecurity.TElOfficeOpenXPSSignatureHandler xpsHandler = null;
			SBOfficeSecurity.TElOpenOfficeSignatureHandler openOfficeHandler = null;
			SBCustomCertStorage.TElMemoryCertStorage certStorage = null;
			SBDCSec.TElDCClientPSKRequestSignatureHandler pskHandler = null;
			SBDCSec.TElDCParameters dcParams = null;
			SBDC.TSBDCAsyncSignMethod asyncMethod;
			asyncMethod = default(SBDC.TSBDCAsyncSignMethod);
			// bp runs before the try, so a failure to open skips the finally below. bp frees its
			// own document and working stream in that case.
			bp();
			certStorage = new SBCustomCertStorage.TElMemoryCertStorage((SBBaseClasses.Component)null);
			try
			{
				// Runs after bp because the document format is known only after opening. For
				// example, axp 5 with an OLE compound document fails here.
				if (!bq())
					sbx200hu.b(1048578, "Selected signature type cannot be used with the document format");

				if (asyncSign)
				{
					// An axz.r() of 1 maps to PKCS#7 and 0 maps to PKCS#1. Any other value raises
					// an error before any handler is created.
					if (axz.r() == 1)
						asyncMethod = SBDC.TSBDCAsyncSignMethod.asmPKCS7;
					else if (axz.r() == 0)
						asyncMethod = SBDC.TSBDCAsyncSignMethod.asmPKCS1;
					else
						sbx200hu.b(1048578, "Unsupported async sign method");

					pskHandler = new SBDCSec.TElDCClientPSKRequestSignatureHandler();
					dcParams = new SBDCSec.TElDCParameters();

					// The extra request parameter is sent only when axz.px is non-empty.
					if (axz.px != null && axz.px.Length > 0)
						dcParams.Parameters.Add(SBStrUtils.__Global.StrToUTF8("neocps"), SBStrUtils.__Global.StrToUTF8(axz.px), 0);

					pskHandler.KeyID = axz.p();
					pskHandler.KeySecret = axz.q();

					dcParams.AsyncSignMethod = asyncMethod;
					dcParams.RequestedCertificates = SBDC.TSBDCRequestedCertificatesOption.rcoChain;
					dcParams.SecurityParameters.SignatureHandler = pskHandler;
					dcParams.SecurityParameters.UseAuthenticatedRequests = true;
					dcParams.SecurityParameters.HashAlgorithm = axz.pt;
					dcParams.PublicKeyAlgorithm = axz.pu;
				}

				try
				{
					// The signing certificate, when set, goes in first, so index 0 is that
					// certificate whenever it exists. The storage size then chooses between
					// single-certificate and storage-based signing below.
					certStorage.Clear();
					if ((axm != null) && (axm.bj() != null))
						certStorage.Add(axm.bj(), true);

					sbx200h3.a(axn, certStorage, false);

					// The first non-null view decides the handler: binary, then Open XML, then
					// XPS, then OpenDocument. Any other format is rejected.
					if (awp.BinaryDocument != null)
					{
						// The CryptoAPI handler never gets the prepare-signature hook that carries
						// remote signing, so external signing is refused for this type.
						if (axp == 1)
						{
							if (aya)
								sbx200hu.b(1048578, "The operation is not supported for this signature type");

							binaryCapiHandler = new SBOfficeSecurity.TElOfficeBinaryCryptoAPISignatureHandler((SBBaseClasses.TSBComponentBase)null);
							awp.AddSignature(binaryCapiHandler, true);
							binaryCapiHandler.SignTime = axy;
							binaryCapiHandler.ExpireTime = axx;
							if ((axm != null) && (axm.bj() != null))
								binaryCapiHandler.Certificate = axm.bj();
							sbx200h3.a(axn, binaryCapiHandler.IntermediateCertificatesStorage, false);
							if (asyncSign)
							{
								// Async begin here passes only the request parameters and the
								// bytes of axz.s(). No certificate is given to the handler.
								asyncState = binaryCapiHandler.InitiateAsyncSign(dcParams, SBStrUtils.__Global.StrToUTF8(axz.s()));
							}
							else
							{
                                binaryCapiHandler.Sign();
							}

						}
						else 
						{
							binaryXmlHandler = new SBOfficeSecurity.TElOfficeBinaryXMLSignatureHandler((SBBaseClasses.TSBComponentBase)null);
							awp.AddSignature(binaryXmlHandler, true);
							// The callback hooks remote signing on the XML signer only when aya is
							// set. Local signing therefore uses the certificate's private key.
							binaryXmlHandler.OnPrepareSignature += new SBOfficeSecurity.TSBOfficeXMLPrepareSignatureEvent(a);
							binaryXmlHandler.DigestMethod = SBXMLSec.__Global.HashAlgorithmToDigestMethod(sbx200h2.d(axq));

							a(binaryXmlHandler.SignatureInfoV1);

							// The handlers are marked as owners of the XAdES processor that y
							// returns. y returns null here unless a subclass overrides it.
							binaryXmlHandler.OwnXAdESProcessor = true;
							binaryXmlHandler.XAdESProcessor = y();
							if (asyncSign)
							{
								if (certStorage.Count == 1)
									asyncState = binaryXmlHandler.InitiateAsyncSign(dcParams, certStorage[0], true, SBStrUtils.__Global.StrToUTF8(axz.s()));
								else
									asyncState = binaryXmlHandler.InitiateAsyncSign(dcParams, certStorage, SBStrUtils.__Global.StrToUTF8(axz.s()));
							}
							else if (certStorage.Count == 1)
							{
								binaryXmlHandler.Sign(axm.bj());
							}
							else
							{
								binaryXmlHandler.Sign(certStorage);
							}
						}
					}
					else if (awp.OpenXMLDocument != null)
					{
						// Only a document with no signature yet gets its workbook calculation mode
						// forced to Manual before signing.
						if ((!awp.IsSigned) && (awp.OpenXMLDocument.DocumentType == SBOffice.TSBOfficeOpenXMLDocumentType.Xlsx) && (awp.OpenXMLDocument.WorkbookCalculationMode != SBOffice.TSBOfficeWorkbookCalculationMode.Manual))
							awp.OpenXMLDocument.WorkbookCalculationMode = SBOffice.TSBOfficeWorkbookCalculationMode.Manual;
						
						openXmlHandler = new SBOfficeSecurity.TElOfficeOpenXMLSignatureHandler((SBBaseClasses.TSBComponentBase)null);
						awp.AddSignature(openXmlHandler, true);
						openXmlHandler.OnPrepareSignature += new SBOfficeSecurity.TSBOfficeXMLPrepareSignatureEvent(a);
						openXmlHandler.DigestMethod = SBXMLSec.__Global.HashAlgorithmToDigestMethod(sbx200h2.d(axq));
						// With axr true, the default, the whole package is signed. With axr false,
						// only the main document part is signed.
						if (axr)
							openXmlHandler.AddDocument();
						else
							openXmlHandler.AddPart(awp.OpenXMLDocument.OfficeDocumentPart);

						if (axt)
							openXmlHandler.AddCoreProperties();

						a(openXmlHandler.SignatureInfoV1);

						openXmlHandler.OwnXAdESProcessor = true;
						openXmlHandler.XAdESProcessor = y();
						if (asyncSign)
						{
							// Open XML embeds the certificate in the signature itself, while XPS
							// below stores it in a separate certificate part.
							if (certStorage.Count == 1)
								asyncState = openXmlHandler.InitiateAsyncSign(dcParams, certStorage[0], SBOfficeSecurity.TSBOfficeOpenXMLEmbedCertificate.InSignature, SBStrUtils.__Global.StrToUTF8(axz.s()));
							else
								asyncState = openXmlHandler.InitiateAsyncSign(dcParams, certStorage, SBOfficeSecurity.TSBOfficeOpenXMLEmbedCertificate.InSignature, SBStrUtils.__Global.StrToUTF8(axz.s()));

						}
						else if (certStorage.Count == 1)
						{
							openXmlHandler.Sign(axm.bj());
						}
						else
						{
                            openXmlHandler.Sign(certStorage);
						}
					}
					else if (awp.OpenXPSDocument != null)
					{
						xpsHandler = new SBOfficeSecurity.TElOfficeOpenXPSSignatureHandler((SBBaseClasses.TSBComponentBase)null);
						awp.AddSignature(xpsHandler, true);
						xpsHandler.OnPrepareSignature += new SBOfficeSecurity.TSBOfficeXMLPrepareSignatureEvent(a);
						xpsHandler.DigestMethod = SBXMLSec.__Global.HashAlgorithmToDigestMethod(sbx200h2.d(axq));
						xpsHandler.AddDocument();
						if (axt)
							xpsHandler.AddCoreProperties();

						// The signature-origin flag axs is applied only to XPS documents.
						if (axs)
							xpsHandler.AddSignatureOrigin();

						xpsHandler.OwnXAdESProcessor = true;
						xpsHandler.XAdESProcessor = y();
						if (asyncSign)
						{
							if (certStorage.Count == 1)
								asyncState = xpsHandler.InitiateAsyncSign(dcParams, certStorage[0], SBOfficeSecurity.TSBOfficeOpenXMLEmbedCertificate.InCertificatePart, SBStrUtils.__Global.StrToUTF8(axz.s()));
							else
								asyncState = xpsHandler.InitiateAsyncSign(dcParams, certStorage, SBOfficeSecurity.TSBOfficeOpenXMLEmbedCertificate.InCertificatePart, SBStrUtils.__Global.StrToUTF8(axz.s()));

						}
						else if (certStorage.Count == 1)
						{
							xpsHandler.Sign(axm.bj());
						}
						else
						{
							xpsHandler.Sign(certStorage);
						}
					}
					else if (awp.OpenDocument != null)
					{
						openOfficeHandler = new SBOfficeSecurity.TElOpenOfficeSignatureHandler((SBBaseClasses.TSBComponentBase)null);
						awp.AddSignature(openOfficeHandler, true);
						openOfficeHandler.OnPrepareSignature += new SBOfficeSecurity.TSBOfficeXMLPrepareSignatureEvent(a);
						openOfficeHandler.DigestMethod = SBXMLSec.__Global.HashAlgorithmToDigestMethod(sbx200h2.d(axq));
						// OpenDocument always signs the whole document and ignores axr, axt, axs
						// and the signature-info settings.
						openOfficeHandler.AddDocument();

						openOfficeHandler.OwnXAdESProcessor = true;
						openOfficeHandler.XAdESProcessor = y();
						if (asyncSign)
						{
							if (certStorage.Count == 1)
								asyncState = openOfficeHandler.InitiateAsyncSign(dcParams, certStorage[0], SBStrUtils.__Global.StrToUTF8(axz.s()));
							else
								asyncState = openOfficeHandler.InitiateAsyncSign(dcParams, certStorage, SBStrUtils.__Global.StrToUTF8(axz.s()));

						}
						else if (certStorage.Count == 1)
						{
							openOfficeHandler.Sign(axm.bj());
						}
						else
						{
							openOfficeHandler.Sign(certStorage);
						}
					}
					else
						sbx200hu.b(24117250, "Unsupported document format");

					// Fires once the handler has signed or started async signing, and before the
					// finally block closes and saves the document.
					a(0, "OfficeSigner.BeforeSign.OfficeDocument", awp);
					// Reached only when every step above succeeded. This flag decides whether i
					// writes output or discards it.
					success = true;
				}
				catch (Exception ex)
				{
					sbx200h1.a(ex, "Failed to sign data");
				}
			}
			finally
			{
				// Cleanup order: temporary helpers are freed first, then i closes the document and
				// saves or discards it, and finally the z hook runs.
				FreeObject(ref certStorage);
				FreeObject(ref dcParams);
				FreeObject(ref pskHandler);
				i(success);
				z();
			}

			return asyncState;
		}

		/// <summary>
		/// Hook for a XAdES signer. It returns null here, and the handlers that receive it are told
		/// they own it.
		/// </summary>
		protected virtual SBXMLAdESIntf.TElXAdESSigner y()
		{
			SBXMLAdESIntf.TElXAdESSigner signer = null;
			return signer;
		}

		/// <summary>
		/// Hook run after every signing run. It is empty here.
		/// </summary>
		protected virtual void z()
		{
		}

		/// <summary>
		/// Derives the temp name from the input filename with a "tmp" extension, or uses "temp.tmp"
		/// for stream input, inside folder awu. While that path exists, it retries with "tmp"
		/// followed by sbx200hu.a of a counter that starts at 1.
		/// </summary>
		protected void bo()
		{
			string fileName;
			if (!sbx200hu.u(awr))
			{
				fileName = SBStrUtils.__Global.SBExtractFileName(awr);
			}
			else
				fileName = "temp.tmp";
			
			axi = SBStrUtils.__Global.PathConcatenate(awu, SBStrUtils.__Global.ReplaceExt(fileName, "tmp"));
			int index;
			index = 0;
			while (System.IO.File.Exists(axi))
			{
				
				index = index + 1;
				axi = SBStrUtils.__Global.PathConcatenate(awu, SBStrUtils.__Global.ReplaceExt(fileName, "tmp" + sbx200hu.a(index)));
			}
		}

		/// <summary>
		/// Writes the working stream to the output file, else to the caller's stream, else into axl
		/// through a temporary memory stream. It then frees the working stream and deletes the temp
		/// file regardless of save.
		/// </summary>
		protected void h(bool save)
		{
			if (save)
			{
				if (!sbx200hu.u(axj))
				{
					System.IO.Stream outStream;
					outStream = sbx200h1.c(axj);
					try
					{
						SBStreams.__Global.CopyStream(awq, outStream, 0, SBStreams.__Global.StreamSize(awq), false);
					}
					finally
					{
						FreeObject(ref outStream);
					}
				}
				else
				{
					System.IO.Stream target;
					if (axk == null)
						target = new System.IO.MemoryStream();
					else
						target = axk;
					
					try
					{
						SBStreams.__Global.CopyStream(awq, target, 0, SBStreams.__Global.StreamSize(awq), false);
						if (axk == null)
							axl = ((System.IO.MemoryStream)target).ToArray();
					}
					finally
					{
						// Only the memory stream created here is freed. The caller's stream axk
						// stays open and remains the caller's to manage.
						if (target != axk)
							FreeObject(ref target);
					}
				}
			}
			
			FreeObject(ref awq);
			if (!sbx200hu.u(axi))
				System.IO.File.Delete(axi);
			
		}

		/// <summary>
		/// Builds the working stream awq. Filename input is copied to a temp file and opened, byte
		/// input is opened directly from aws, and stream input is copied into a new temp file. It
		/// then opens the document, and any failure frees both the document and the working stream.
		/// </summary>
		protected void bp()
		{
			// Cleared first so that byte input, which creates no temp file, leaves h nothing to
			// delete.
			axi = "";
			try
			{
				if (!sbx200hu.u(awr))
				{
					bo();
					System.IO.File.Copy(awr, axi, true);
				}
				else if (awt != null)
					bo();
				
			}
            catch (Exception E)
            {
                sbx200h1.a(E, "Failed to create a temporary file");
            }

			if (!sbx200hu.u(awr))
			{
				awq = sbx200h1.a(axi);
			}
			else if (awt == null)
				awq = sbx200h1.b(aws);
			else
			{
				awq = sbx200h1.b(axi);
				SBStreams.__Global.CopyStream(awt, awq, 0, SBStreams.__Global.StreamSize(awt), true);
				// Rewinds the copied stream so the document is parsed from its start.
				SBStreams.__Global.SetStreamPosition(awq, 0);
			}

			awp = new SBOffice.TElOfficeDocument();
			try
			{
                awp.Open(awq);
				a(0, "OfficeSigner.AfterOpenDocument.OfficeDocument", awp);
			}
			catch (Exception E)
			{
				FreeObject(ref awp);
				h(false);
                sbx200h1.a(E, "Failed to load the Office file");
			}

			// Checked after the open event has fired. An unsignable document is released before
			// the error is raised.
			if (!(awp.Signable))
			{
				FreeObject(ref awp);
				h(false);
				sbx200hu.b(24117251, "The document cannot be signed");
			}
		}

		/// <summary>
		/// A failing Close clears save, so h discards the output instead of writing it. The
		/// document is freed either way.
		/// </summary>
		protected void i(bool save)
		{
			try
			{
				awp.Close();
			}
			catch (Exception E)
			{
				save = false;
				sbx200h1.a(E, "Failed to save the file");
			}
			finally
			{
				FreeObject(ref awp);
				h(save);
			}
		}

		/// <summary>
		/// Codes 1 and 2 require OLE compound format, 3 requires XML, 4 requires extended XML and 5
		/// requires a package. Code 0 accepts any format.
		/// </summary>
		protected bool bq()
		{
			bool result;
			switch (axp)
			{
				case 1:
				case 2:
					result = (awp.DocumentFormat == SBOffice.TSBOfficeDocumentFormat.OleCompoundFormat);
					break;
				case 3:
					result = (awp.DocumentFormat == SBOffice.TSBOfficeDocumentFormat.XmlFormat);
					break;
				case 4:
					result = (awp.DocumentFormat == SBOffice.TSBOfficeDocumentFormat.ExtendedXmlFormat);
					break;
				case 5:
					result = (awp.DocumentFormat == SBOffice.TSBOfficeDocumentFormat.Package);
					break;
				default:
					result = true;
					break;
			}
			
			return result;
		}

		protected void a(SBOfficeXMLCore.TElOfficeXMLSignatureInfoV1 info)
		{
			info.Included = axu;
			info.SignatureText = axv;
			info.SignatureComments = axw;
		}

		/// <summary>
		/// Remote-sign callback. The hash goes to c, and its result becomes the signature value.
		/// </summary>
		protected void a(object sender, byte[] hash, ref byte[] signedHash)
		{
			signedHash = c(hash);
		}

		protected void a(object sender, SBXMLSig.TElXMLSigner signer)
		{
			if (aya)
				signer.OnRemoteSign += new SBXMLSig.TSBXMLRemoteSignEvent(a);
		}

		/// <summary>
		/// Fires the owner's ExternalSign event with the hash and decodes the first output through
		/// sbx200hu.e. A decode exception, or having no owner, yields an empty array.
		/// </summary>
		protected byte[] c(byte[] hash)
		{
			byte[] result;
			if (axh != null)
			{
				string[] outputs;
				outputs = sbx200hu.o("");
				axh.FireExternalSign("", "", "", sbx200hu.a(hash, 0, hash != null ? hash.Length : 0), outputs);
				try
				{
					result = sbx200hu.e(sbx200hu.a(outputs));
				}
				catch (Exception)
				{
					result = sbx200hu.g();
				}
			}
			else
				result = sbx200hu.g();
			
			return result;
		}

		public string br()
		{
            string result = axj;
			return result;
		}

		public void t(string value)
		{
			axj = value;
		}

		public System.IO.Stream bs()
		{
            System.IO.Stream result = axk;
			return result;
		}

		public void a(System.IO.Stream value)
		{
			axk = value;
		}


		public byte[] bt()
		{
            byte[] result = axl;
            return result;
		}

		public sbx200v bu()
		{
            sbx200v result = axm;
			return result;
		}

		/// <summary>
		/// Ignores the same instance. Otherwise it frees the held wrapper and, when given a value,
		/// stores a new wrapper holding a clone of that certificate, so the caller's object stays
		/// separate.
		/// </summary>
		public void a(sbx200v value)
		{
			if ((object)value == (object)axm) return;
			FreeObject(ref axm);
			if (value != null)
			{
				axm = new sbx200v();
				value.bj().Clone(axm.bj(), true);
			}
		}

		public sbx200t bv()
		{
            sbx200t result = axo;
			return result;
		}

		/// <summary>
		/// Copies into the owned axn instead of storing the caller's object. Passing null clears
		/// axn and makes bv return null, while passing the current axo does nothing.
		/// </summary>
		public void e(sbx200t value)
		{
			if (value != axo)
			{
				if (value != null)
				{
					axn.a(value);
					axo = axn;
				}
				else
				{
					axn.Clear();
					axo = null;
				}
			}
			
		}

		public int bw()
		{
            int result = axp;
			return result;
		}

		/// <summary>
		/// Out-of-range values fall back to 0, which bq accepts for any document format.
		/// </summary>
		public void j(int value)
		{
            if ((value >= 0) && (value <= 5))
				axp = value;
			else
				axp = 0;
			
		}

		public string bx()
		{
			
			string result = axq;
            return result;
		}

		/// <summary>
		/// Validates the name by mapping it to a digest method first. On failure axq keeps its
		/// previous value and an error is raised.
		/// </summary>
		public void u(string value)
		{
			try
			{
				SBXMLSec.__Global.HashAlgorithmToDigestMethod(sbx200h2.d(value));
				axq = value;
			}
            catch (Exception)
            {
                sbx200hu.b(1048580, "Unsupported hash algorithm");
            }
		}

		public bool by()
		{
            bool result = axr;
            return result;
		}

		public void j(bool value)
		{
			axr = value;
		}

		public bool bz()
		{
            bool result = axs;
            return result;
		}

		public void k(bool value)
		{
			axs = value;
		}

		public bool b0()
		{
            bool result = axt;
            return result;
		}

		public void l(bool value)
		{
			axt = value;
		}

		public bool b1()
		{
            bool result = axu;
            return result;
		}

		public void m(bool value)
		{
			axu = value;
		}

		public string b2()
		{
            string result = axv;
            return result;
		}

		public void v(string value)
		{
			axv = value;
		}

		public string b3()
		{
            string result = axw;
            return result;
		}

		public void w(string value)
		{
			axw = value;
		}

		public string b4()
		{
            string result = sbx200hu.b(axy);
            return result;
		}

		/// <summary>
		/// The sign time is parsed by sbx200hu.s. Only the binary CryptoAPI handler uses it,
		/// together with the expire time.
		/// </summary>
		public void x(string value)
		{
			axy = sbx200hu.s(value);
		}

		public string b5()
		{
            string result = sbx200hu.b(axx);
            return result;
		}

		public void y(string value)
		{
			axx = sbx200hu.s(value);
		}

		public sbx200aa b6()
		{
            sbx200aa result = axz;
            return result;
		}
				
		/// <summary>
		/// Looks up five extra settings by case-insensitive name. Any other name falls through to
		/// the base class.
		/// </summary>
		protected override string a7(string name)
		{
			string result;
			if (SBStrUtils.__Global.StringEquals(name, "SignatureInfoIncluded", true))
				result = ai(b7());
			else if (SBStrUtils.__Global.StringEquals(name, "SignatureInfoText", true))
				result = bl(b8());
			else if (SBStrUtils.__Global.StringEquals(name, "SignatureInfoComments", true))
				result = bl(b9());
			else if (SBStrUtils.__Global.StringEquals(name, "SignTime", true))
				result = bl(ca());
			else if (SBStrUtils.__Global.StringEquals(name, "ExpireTime", true))
				result = bl(cb());
			else
				result = base.a7(name);
			
			return result;
		}

		/// <summary>
		/// Mirrors a7 for writing. The bool setting is parsed with its current value passed in as
		/// well.
		/// </summary>
		protected override void a8(string name, string value)
		{
			if (SBStrUtils.__Global.StringEquals(name, "SignatureInfoIncluded", true))
				n(b(value, b7()));
			else if (SBStrUtils.__Global.StringEquals(name, "SignatureInfoText", true))
				z(bm(value));
			else if (SBStrUtils.__Global.StringEquals(name, "SignatureInfoComments", true))
				aa(bm(value));
			else if (SBStrUtils.__Global.StringEquals(name, "SignTime", true))
				ab(bm(value));
			else if (SBStrUtils.__Global.StringEquals(name, "ExpireTime", true))
				ac(bm(value));
			else
				base.a8(name, value);
			
		}

		protected bool b7()
		{
			return b1();
		}

		protected void n(bool value)
		{
			m(value);
		}

		protected string b8()
		{
			return b2();
		}

		protected void z(string value)
		{
			v(value);
		}

		protected string b9()
		{
			return b3();
		}

		protected void aa(string value)
		{
			w(value);
		}

		protected string ca()
		{
			return b4();
		}

		protected void ab(string value)
		{
			x(value);
		}

		protected string cb()
		{
			return b5();
		}

		protected void ac(string value)
		{
			y(value);
		}

		/// <summary>
		/// Defaults: SHA256, whole-document signing, no certificate, empty sign and expire times,
		/// and an owned, empty extra-certificate collection.
		/// </summary>
		public sbx200dd(object owner, object context) : base(owner, context)
        {
            x(owner);
			axi = "";
			axj = "";
			axk = null;
			axm = null;
			axn = new sbx200t();
			axo = axn;
			axp = 0;
			axq = "SHA256";
			axr = true;
			axs = false;
			axt = false;
			axu = false;
			axv = "";
			axw = "";
			axx = SBUtils.__Global.EmptyDateTime();
			axy = SBUtils.__Global.EmptyDateTime();
			axz = new sbx200aa();
			sbx200id.a().h();
		}

		/// <summary>
		/// Frees the owned async settings, document, certificate and extra-certificate collection.
		/// The caller's output stream is not freed.
		/// </summary>
		public override void a9()
		{
			FreeObject(ref axz);
			FreeObject(ref awp);
			FreeObject(ref axm);
			FreeObject(ref axn);
			base.a9();
		}

		[sbx200hr("Sign")]
		public void cc()
		{
			a(false, false);
		}

		[sbx200hr("SignExternal")]
		public void cd()
		{
			a(true, false);
		}

		/// <summary>
		/// Runs the async-begin path and serializes the returned state as a UTF-8 string.
		/// SignAsyncEnd later completes the last signature in the document saved by this call.
		/// </summary>
		[sbx200hr("SignAsyncBegin")]
		public string ce()
		{
			SBDC.TElDCAsyncState state = null;
			string result;
			try
			{
				state = a(false, true);
				System.IO.MemoryStream stream;
				stream = new System.IO.MemoryStream();
				try
				{
					state.SaveToStream(stream, SBDCXMLEnc.__Global.DCXMLEncoding());
					result = SBStrUtils.__Global.UTF8ToStr(SBStreams.__Global.StreamReadAll(stream));
				}
				finally
				{
					FreeObject(ref stream);
				}
			}
			finally
			{
				FreeObject(ref state);
			}
			
			return result;
		}

		/// <summary>
		/// Repeats the input and output checks of a but needs no certificate. It reopens the
		/// document and completes its last signature with the reply.
		/// </summary>
		[sbx200hr("SignAsyncEnd")]
		public void ad(string asyncReply)
		{
			if (sbx200hu.u(awr) && awt == null && (aws == null || aws.Length == 0))
				sbx200hu.b(1048578, "Neither input filename nor an input stream have been provided");
			if (!sbx200hu.u(awr) && awt != null)
				sbx200hu.b(1048578, "Either input filename or input stream should be specified, but not both");
			if (!sbx200hu.u(awr) && !System.IO.File.Exists(awr))
				sbx200hu.b(24117249, "The input file does not exist");
			if (!sbx200hu.u(axj) && axk != null)
				sbx200hu.b(1048578, "Either output filename or output stream should be specified, but not both");

			SBOffice.TElOfficeCustomSignatureHandler handler = null;
			SBOfficeSecurity.TElOfficeBinaryXMLSignatureHandler binaryXmlHandler = null;
			SBOfficeSecurity.TElOfficeOpenXMLBaseSignatureHandler openXmlHandler = null;
			SBOfficeSecurity.TElOpenOfficeSignatureHandler openOfficeHandler = null;
			SBDC.TElDCAsyncState state = null;
			System.IO.MemoryStream stream = null;
			bool success = false;
			bp();
			state = new SBDC.TElDCAsyncState();
			try
			{
				// A document with no signature handler cannot hold a pending async signature.
				if (awp.SignatureHandlerCount <= 0)
					sbx200hu.b(24117258, "No signature found to complete the asynchronous signing");
			
				stream = new System.IO.MemoryStream();
				try
				{
					try
					{
						byte[] data;
						data = SBStrUtils.__Global.StrToUTF8(asyncReply);
						SBStreams.__Global.StreamWrite(stream, data);
						SBStreams.__Global.SetStreamPosition(stream, 0);
						state.LoadFromStream(stream, SBDCXMLEnc.__Global.DCXMLEncoding());
					}
					catch (Exception E)
					{
						sbx200h1.a(E, "Failed to load the asynchronous reply");
					}
				}
				finally
				{
					FreeObject(ref stream);
				}

				try
				{
					// Takes the last handler as the pending signature. The XAdES processor from y
					// is reattached because it is not kept between calls.
					handler = awp[awp.SignatureHandlerCount - 1];
					a(0, "OfficeSigner.BeforeCompleteAsyncSign.SignatureHandler", handler);
					if (handler is SBOfficeSecurity.TElOfficeOpenXMLBaseSignatureHandler)
					{
						openXmlHandler = handler as SBOfficeSecurity.TElOfficeOpenXMLBaseSignatureHandler;
						openXmlHandler.OwnXAdESProcessor = true;
						openXmlHandler.XAdESProcessor = y();
					}
					else if (handler is SBOfficeSecurity.TElOfficeBinaryXMLSignatureHandler)
					{
						binaryXmlHandler = handler as SBOfficeSecurity.TElOfficeBinaryXMLSignatureHandler;
						binaryXmlHandler.OwnXAdESProcessor = true;
						binaryXmlHandler.XAdESProcessor = y();
					}
					else if (handler is SBOfficeSecurity.TElOpenOfficeSignatureHandler)
					{
						openOfficeHandler = handler as SBOfficeSecurity.TElOpenOfficeSignatureHandler;
						openOfficeHandler.OwnXAdESProcessor = true;
						openOfficeHandler.XAdESProcessor = y();
					}
					
					awp.CompleteAsyncSign(handler, state);
					success = true;
				}
				catch (Exception E)
				{
					sbx200h1.a(E, "Failed to sign data");
				}
			}
			finally
			{
				FreeObject(ref state);
				i(success);
				z();
			}

		}

		/// <summary>
		/// Parses the reply and returns its additional data as a string, without opening or
		/// changing any document.
		/// </summary>
		[sbx200hr("ExtractAsyncData")]
		public string ae(string asyncReply)
		{
			SBDC.TElDCAsyncState state;
			state = new SBDC.TElDCAsyncState();
			try
			{
				System.IO.MemoryStream stream;
				stream = new System.IO.MemoryStream();
				try
				{
					byte[] data;
					data = SBStrUtils.__Global.StrToUTF8(asyncReply);
					stream.Write(data, 0, data != null ? data.Length : 0);
					stream.Position = 0;
					state.LoadFromStream(stream, SBDCXMLEnc.__Global.DCXMLEncoding());
				}
				finally
				{
					FreeObject(ref stream);
				}
				
				a(0, "OfficeSigner.BeforeExtractAsyncData.AsyncState", state);
				{
					byte[] data;
					data = SBMessages.TElMessageSigner.ExtractAdditionalDataFromAsyncState(state);
					return SBStrUtils.__Global.UTF8ToStr(data);
				}
			}
			finally
			{
				FreeObject(ref state);
			}

		}

	}

}
