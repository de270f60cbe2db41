/*
 * Holds the state of one signing session, generic over the signing library's certificate type:
 * start data from the server, the module settings, and working data that changes as documents are
 * signed. The class sets no initial values, so every property stays null, or default for
 * TCertificate, until assigned.
 */
using System.Collections.Generic;
using BRIVOTEC.Desktop.Common;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models;
using OBDEREX.Desk.Modules.BrivoTecModule.Podpis.CertificateProviders;
using OBDEREX.Desk.Modules.BrivoTecModule.Podpis.Settings;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Podpis
{
    internal class CacheSesjiPodpisu<TCertificate>
    {
        // dane startowe z konsolidatora
        public ArgumentyStartuResponse ArgumentyStartu { get; set; }
        public DaneHurtowePodpisuResponse DaneHurtowe { get; set; }
        

        // ustawienia startowe modułu podpisu
        public SignaturesSettings Ustawienia { get; set; }

        // dane operacyjne sesji podpisu
        public ZadaniePobieraniaPlikuResponse OstatniPobranyDokumentBezPodpisu { get; set; }
        public TCertificate OstatniZnalezionyCertyfikatPodpisu { get; set; }
        /// <summary>
        /// A queue, so the remaining documents come out in the order their tokens were added.
        /// </summary>
        public Queue<string> TokenyDokumentowPozostalychDoPodpisu { get; set; }
        public ICertificateProvider<TCertificate> OstatniWybranyStandardPodpisu { get; set; }
    }
}
