using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

namespace FileMonitor.Module.Signatures
{
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [DebuggerNonUserCode]
    internal class Messages
    {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal Messages()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("OBDEREX.Desk.Modules.BrivoTecModule.Podpis.Messages", typeof(Messages).Assembly);
                }
                return resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string PowiadomienieOBrakuWybranychCertyfikatow =>
            ResourceManager.GetString("PowiadomienieOBrakuWybranychCertyfikatow", resourceCulture);

        internal static string PowiadomienieOPodpisaniuDokumentu =>
            ResourceManager.GetString("PowiadomienieOPodpisaniuDokumentu", resourceCulture);

        internal static string PowiadomienieOPomyslnymZakonczeniuOperacjiPodpisu =>
            ResourceManager.GetString("PowiadomienieOPomyslnymZakonczeniuOperacjiPodpisu", resourceCulture);

        internal static string PowiadomienieOZakonczeniuOperacjiZapisuCertyfiaktow =>
            ResourceManager.GetString("PowiadomienieOZakonczeniuOperacjiZapisuCertyfiaktow", resourceCulture);
    }
}
