/*
 * Declares one asynchronous operation, UploadLocalCertificates, which is driven by the
 * ArgumentyStartuResponse startup arguments model.
 */
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.ComInterfaces;

public interface ICertificatesManager
{
    Task UploadLocalCertificates(ArgumentyStartuResponse argumentyStartu);
}
