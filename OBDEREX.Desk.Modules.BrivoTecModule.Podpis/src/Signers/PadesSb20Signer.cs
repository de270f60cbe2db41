/*
 * Signs a PDF through an injected Pdfsigner component. Each call loads the bytes and certificate
 * into the component, signs synchronously and returns the output bytes as an already completed
 * task. If the component cannot load the file, the error becomes a FileFormatException.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using BRIVOTEC.Desktop.Common;
using nsoftware.ZalreNo;
using Serilog;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Podpis.Signers
{
    public class PadesSb20Signer : ISigner<Certificate>
    {
        private readonly ILogger _logger;
        private readonly Pdfsigner _signer;

        public PadesSb20Signer(ILogger logger, Pdfsigner signer)
        {
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
            _signer = signer ?? throw new ArgumentNullException(nameof(signer));
        }


        /// <summary>
        /// The _signer instance keeps its inputs between calls, because each call sets InputBytes
        /// and SigningCertificate on the same object.
        /// </summary>
        public Task<byte[]> SignAsync(byte[] file, string fileName, Certificate certificate, DanePodpisu danePodpisu)
        {
            _signer.InputBytes = file;
            _signer.SigningCertificate = certificate;
            _signer.IgnoreChainValidationErrors = true;

            try
            {
                _signer.Sign();
            }
            catch (ZalreNoPdfsignerException ex) when (ex.Message.Contains("Failed to load the file"))
            {
                _logger.Error(ex, "SignAsync");
                throw new FileFormatException(string.Format(Errors.InvalidFileFormatMessage, "pdf"), ex);
            }

            return Task.FromResult(_signer.OutputBytes);
        }
    }
};
