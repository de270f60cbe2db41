using System.Threading.Tasks;
using BRIVOTEC.Desktop.Common;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Podpis.Signers;

/// <summary>
/// Generic signer implementation
/// </summary>
public interface ISigner<in TCertificate>
{
    /// <summary>
    /// Sign document
    /// </summary>
    /// <param name="file">Content of the document</param>
    /// <param name="fileName">Name of the file to be signed</param>
    /// <param name="certificate">Certificate used for signing</param>
    /// <param name="danePodpisu">Signature metadata</param>
    /// <returns>Signed document content</returns>
    Task<byte[]> SignAsync(byte[] file, string fileName, TCertificate certificate, DanePodpisu danePodpisu);
}
