using Autofac;
using OBDEREX.Desk.Abstraction;
using System.Runtime.InteropServices;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Podpis
{
    public class AvaloniaStartupModule : AvaloniaStartupModuleBase<AvaloniaStartupModule>
    {
        public override void ConfigureAutofac(ContainerBuilder builder)
        {
            // Signing is registered only on Windows, so on any other OS the container gets no
            // signing services from this module.
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                // Configure must run before ConfigureSb16, since it supplies the settings manager,
                // password provider and certificate manager that the SB16 registrations rely on.
                builder.Configure();
                builder.ConfigureSb16();
            }
            else
            {
                // Sending a certificate from the user's store to the server needs no signing
                // library, so it is offered on every OS.
                builder.RegisterType<SystemStorageCertificatesManager>().As<OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.ComInterfaces.ICertificatesManager>();
            }
        }
    }
}
