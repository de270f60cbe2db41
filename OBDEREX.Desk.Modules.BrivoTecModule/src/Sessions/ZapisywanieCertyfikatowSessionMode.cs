using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.ComInterfaces;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Session;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Sessions
{
    /// <summary>
    /// Postać sesji zapisująca certyfikat użytkownika na serwerze (registered under
    /// TypOperacji.ZapisywanieCertyfikatow): the keyed-session route to the same
    /// ICertificatesManager that CoreThread calls directly on Windows.
    /// </summary>
    /// <seealso cref="OBDEREX.Desk.Modules.BrivoTecModule.Common.Session.ISessionMode" />
    public class ZapisywanieCertyfikatowSessionMode : ISessionMode
    {
        private readonly ICertificatesManager _certificatesManager;

        public ZapisywanieCertyfikatowSessionMode(ICertificatesManager certificatesManager)
        {
            _certificatesManager = certificatesManager ?? throw new ArgumentNullException(nameof(certificatesManager));
        }

        public string Name { get; set; } = "Zapisywanie certyfikatów";

        public Task Run(ArgumentyStartuResponse startArgs, CancellationToken cancellationToken = default)
        {
            return _certificatesManager.UploadLocalCertificates(startArgs);
        }

        public void Dispose()
        {
        }
    }
}
