/*
 * Signs file bytes with an injected XAdES signer component. Each call sets the input, certificate
 * and canonicalization on that component, runs Sign and returns its output bytes.
 */
namespace OBDEREX.Desk.Modules.BrivoTecModule.Podpis.Signers
{
	using BRIVOTEC.Desktop.Common;
	using Serilog;
	using nsoftware.ZalreNo;
	using System;
	using System.IO;
	using System.Threading.Tasks;

	/// <summary>
	/// Signs with the newer ZalreNo component; the injected signer instance holds its own
	/// state, so concurrent calls would overwrite each other's input.
	/// </summary>
	public class XadesSb20Signer : ISigner<Certificate>
	{
		private readonly ILogger _logger;
		private readonly Xadessigner _signer;

		public XadesSb20Signer(ILogger logger, Xadessigner signer)
		{
			_logger = logger ?? throw new ArgumentNullException(nameof(logger));
			_signer = signer ?? throw new ArgumentNullException(nameof(signer));
		}

		public Task<byte[]> SignAsync(byte[] file, string fileName, Certificate certificate, DanePodpisu danePodpisu)
		{
			_signer.InputBytes = file;
			_signer.SigningCertificate = certificate;
			_signer.CanonicalizationMethod = XadessignerCanonicalizationMethods.cxcmCanon;
			// Only a load failure recognised by its message text becomes a FileFormatException for
			// xml; other signer errors propagate unchanged.
			try
			{
				_signer.Sign();
			}
			catch (ZalreNoXadessignerException ex) when (ex.Message.Contains("Failed to load the file"))
			{
				_logger.Error(ex, nameof(SignAsync));
				throw new FileFormatException(string.Format(Errors.InvalidFileFormatMessage, "xml"), ex);
			}

			// The work is synchronous, so the returned task has already completed.
			return Task.FromResult(_signer.OutputBytes);
		}
	}
}
