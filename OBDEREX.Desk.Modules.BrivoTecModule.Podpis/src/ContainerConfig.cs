/*
 * Extension methods that fill an Autofac container with the signing module's services. Configure
 * registers the settings manager, password provider and certificates manager, and throws on any OS
 * other than Windows. ConfigureSb16 and ConfigureSb20 each register a full set of the same roles
 * for one signing library: storages, CSP and PKCS#11 certificate providers keyed by
 * CommunicationInterface, signers keyed by SignatureType, factory, manager and validator. Both
 * register ISignaturesManager and ICertificateValidator, so if both ran, unkeyed resolution would
 * return the later set.
 */
using OBDEREX.Desk.Modules.BrivoTecModule.Podpis.Settings;
using Autofac;
using Autofac.Core;
using System.Runtime.InteropServices;
using System;
using OBDEREX.Desk.Modules.BrivoTecModule.Podpis.CertificateProviders;
using OBDEREX.Desk.Modules.BrivoTecModule.Podpis.Storages;
using OBDEREX.Desk.Modules.BrivoTecModule.Podpis.Signers;
using nsoftware.ZalreNo;
using OBDEREX.Desk.Modules.BrivoTecModule.Podpis.Validators;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.ComInterfaces;
using OBDEREX.Desk.Common.Providers;
using System.Linq;
using SBPKCS11CertStorage;
using SBWinCertStorage;
using SBX509Ex;
using FileMonitor.Module.Signatures;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Podpis
{
    public static class ContainerConfig
    {
        public static void Configure(this ContainerBuilder containerBuilder)
        {
            // This one object gets its driver list below and is passed to the single-instance
            // settings manager, so every ISettingsManager consumer starts from these same
            // defaults.
            var settings = new SignaturesSettings();
            ConfigureSettingsManagerForCurrentOs(containerBuilder, settings);

            containerBuilder.RegisterType<PasswordProvider>().As<IPasswordProvider>();
            containerBuilder.RegisterType<SystemStorageCertificatesManager>().As<ICertificatesManager>();
        }

        /// <summary>
        /// The license is set globally as soon as this method runs, not when a service is resolved.
        /// </summary>
        public static void ConfigureSb16(this ContainerBuilder containerBuilder)
        {
            // Ustawienie licencji dla elementów SB lib
            SBUtils.__Global.SetLicenseKey(Constants.Sb16LicenseKey);

            // storage certyfikatów
            containerBuilder.RegisterType<TElWinCertStorage>();
            // A delegate instance is registered, not the type, so each call of the resolved Func
            // builds a new storage with its own PKCS#11 crypto provider.
            containerBuilder.RegisterInstance(new Func<TElPKCS11CertStorage>(() => new TElPKCS11CertStorage
            {
                CryptoProvider = new SBCryptoProvPKCS11.TElPKCS11CryptoProvider()
            }));

            // factories
            containerBuilder.RegisterType<SignaturesFactory<TElX509CertificateEx>>();
            
            //manager:
            containerBuilder.RegisterType<SignaturesManager<TElX509CertificateEx>>().As<ISignaturesManager>();

            // Storages
            containerBuilder.RegisterType<Sb16CspCertificateStorage>().SingleInstance();
            // SingleInstance: one storage object per container, shared by every provider that
            // resolves it.
            containerBuilder.RegisterType<Sb16Pkcs11CertificateStorage>().SingleInstance();

            // Certificate providers
            containerBuilder.RegisterType<CspCertificateProvider<TElX509CertificateEx>>()
                .Keyed<ICertificateProvider<TElX509CertificateEx>>(CommunicationInterface.Csp)
                .WithParameter(new ResolvedParameter(
					(pi, ctx) => pi.ParameterType == typeof(ICspCertificateStorage<TElX509CertificateEx>),
                    (pi, ctx) => ctx.Resolve<Sb16CspCertificateStorage>()));

            // As with the CSP provider above, the storages are registered only as their concrete
            // types, so the ResolvedParameter maps the constructor's storage interface parameter
            // to the shared concrete storage; without it that parameter could not be resolved.
            containerBuilder.RegisterType<Pkcs11CertificateProvider<TElX509CertificateEx>>()
                .Keyed<ICertificateProvider<TElX509CertificateEx>>(CommunicationInterface.Pkcs11)
                .WithParameter(new ResolvedParameter(
                    (pi, ctx) => pi.ParameterType == typeof(IPkcs11CertificateStorage<TElX509CertificateEx>),
                    (pi, ctx) => ctx.Resolve<Sb16Pkcs11CertificateStorage>()));

            // Signers
            // PADES
            containerBuilder.RegisterType<PadesSb16Signer>()
                .Keyed<ISigner<TElX509CertificateEx>>(SignatureType.PADES);

            // Signers
            // XADES
            foreach (var type in new[]
            {
                SignatureType.XADES_BES,
                SignatureType.XADES_T,
                SignatureType.XADES_XL
            })
            {
                // One registration per XADES kind, all of one signer class; e.g. the XADES_T key
                // gets the constructor argument xadesType = Helpers.MapToXadesTypeSb16(XADES_T),
                // computed once here.
                containerBuilder.RegisterType<XadesSb16Signer>()
                    .Keyed<ISigner<TElX509CertificateEx>>(type)
                    .WithParameter("xadesType", Helpers.MapToXadesTypeSb16(type));
            }

            containerBuilder.RegisterType<Sb16CertificateValidator>().As<ICertificateValidator>();

        }

        /// <summary>
        /// Same roles for the Certificate type; the storages here are registered under their
        /// interfaces directly, so the providers need no ResolvedParameter, and no license call is
        /// made.
        /// </summary>
        public static void ConfigureSb20(this ContainerBuilder containerBuilder)
        {
            containerBuilder.RegisterType<Certificatestorage>();
            containerBuilder.RegisterType<Sb20Certificatestorage>().As<ICspCertificateStorage<Certificate>>();
            // Two separate registrations of one class with default lifetime, so the CSP and
            // PKCS#11 providers each receive their own storage instance.
            containerBuilder.RegisterType<Sb20Certificatestorage>().As<IPkcs11CertificateStorage<Certificate>>();

			// Certificate providers
            containerBuilder.RegisterType<CspCertificateProvider<Certificate>>()
                .Keyed<ICertificateProvider<Certificate>>(CommunicationInterface.Csp);

            containerBuilder.RegisterType<Pkcs11CertificateProvider<Certificate>>()
                .Keyed<ICertificateProvider<Certificate>>(CommunicationInterface.Pkcs11);

            // Signers
            // PADES
            containerBuilder.RegisterType<PadesSb20Signer>()
                .Keyed<ISigner<Certificate>>(SignatureType.PADES)
				.WithParameter((pi, ctx) => pi.Name == "signer", (pi, ctx) => new Pdfsigner());

            // XADES
            foreach (var type in new[]
            {
                SignatureType.XADES_BES,
                SignatureType.XADES_T,
                SignatureType.XADES_XL
            })
            {
                // The lambda runs on every resolve, so each signer gets a new Xadessigner; each
                // loop pass has its own type variable, so each key keeps its own SignatureType.
                containerBuilder.RegisterType<XadesSb20Signer>()
                    .Keyed<ISigner<Certificate>>(type)
                    .WithParameter((pi, ctx) => pi.Name == "signer", (pi, ctx) => new Xadessigner
                    {
                        SignatureType = Helpers.MapToXadesTypeSb20(type)
                    });
            }

            containerBuilder.RegisterType<SignaturesFactory<Certificate>>();
            containerBuilder.RegisterType<SignaturesManager<Certificate>>().As<ISignaturesManager>();

            containerBuilder.RegisterType<Sb20CertificateValidator>().As<ICertificateValidator>();
        }

        static void ConfigureSettingsManagerForCurrentOs(ContainerBuilder containerBuilder, SignaturesSettings defaultSettings) 
        {
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                ConfigureSettingsManagerForWindows(containerBuilder, defaultSettings);
            }
            else
            {
                throw new InvalidOperationException(Errors.UnsupportedOsMessage);
            }
        }

        private static void ConfigureSettingsManagerForWindows(ContainerBuilder containerBuilder, SignaturesSettings defaultSettings)
        {
            // Distinct keeps each path once, at its first position, and is lazy, so Drivers holds
            // a query that reruns over the constant list each time it is enumerated.
            defaultSettings.DefaultPkcs11Settings.Drivers = Constants.DefaultWindowsPkcs11DriverLocations.Distinct();

            // Settings manager
            containerBuilder.RegisterType<JsonSettingsManager>()
                .As<ISettingsManager>()
                .WithParameter("defaultSettings", defaultSettings)
                .WithParameter("settingsFilePath", PathsProvider.Instance.ModuleSignaturesConfigPath())
                .WithParameter("filePathMappings", Constants.DefaultWindowsFileMappings)
                .SingleInstance();
        }
    }

}
