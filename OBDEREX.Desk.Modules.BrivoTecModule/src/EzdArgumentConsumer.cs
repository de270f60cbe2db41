using System.Collections.Generic;
using System.Linq;
using OBDEREX.Desk.Abstraction.Interfaces;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Interfaces;
using OBDEREX.Desk.Modules.BrivoTecModule.Logic;
using Serilog;
using QUADARIO.Module.Common.Models;
using System;
using Serilog.Context;
using OBDEREX.Desk.Models.Enums;

namespace OBDEREX.Desk.Modules.BrivoTecModule
{
    public class EzdArgumentConsumer : IArgumentConsumer
    {
        private readonly ICoreThread _coreThread;
        private readonly IMessageGroupClient _messageGroupClient;
        public EzdArgumentConsumer(IFileMonitorProxy proxy, ICoreThread coreThread, IMessageGroupClient messageGroupClient, ILogger logger)
        {
            _coreThread = coreThread ?? throw new ArgumentNullException(nameof(coreThread));
            _messageGroupClient = messageGroupClient;
            Proxy = proxy ?? throw new ArgumentNullException(nameof(proxy));
            Logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        public IFileMonitorProxy Proxy { get; }
        public ILogger Logger { get; }

        public void Args(string[] arguments)
        {
            var cleanedArgs = arguments?.ToList() ?? new List<string>();

            try
            {
                var nonStandardSchema = cleanedArgs?.Where(x => x.ToLower().StartsWith("brivotec://"))?.ToList();
                // Null arguments or no matching link leave nothing to start, so the method returns
                // without logging or reporting.
                if (!(nonStandardSchema?.Any() ?? false))
                {
                    return;
                }
                BrivoTecSessionFactory.Instance
                                   .Init(nonStandardSchema.ToArray())
                                   .Build();

                // A 32-character hex id with no dashes, appended as the last item so the proxy
                // parses it together with the links; the session factory above never receives it.
                string fileMonitorInstanceId = Guid.NewGuid().ToString().Replace("-", string.Empty, StringComparison.OrdinalIgnoreCase);
                nonStandardSchema.Add(fileMonitorInstanceId);

                var configuration = Proxy.ParseArgumenty(nonStandardSchema);

                // Fallback for when parsing left the id null; unlike the appended id, this one
                // keeps its dashes.
                configuration.FileMonitorIdInstancji ??= Guid.NewGuid().ToString();

                using (LogContext.PushProperty("TokenOperacji", configuration.Token))
                using (LogContext.PushProperty("ApiUrl", configuration.Url))
                using (LogContext.PushProperty("RodzajOperacji", configuration.RodzajOperacji))
                using (LogContext.PushProperty("Proxy", configuration.Proxy))
                using (LogContext.PushProperty("SessionId", configuration.FileMonitorIdInstancji))
                {
                    // Blocks until the session start finishes; GetResult rethrows the original
                    // exception, which the catch below handles after the log properties have been
                    // removed.
                    _coreThread.StartOperationSession(configuration).GetAwaiter().GetResult();
                }
            }
            catch (Exception e)
            {
                // Logs the raw arguments as given, not the filtered list.
                Logger.Error(e, "Error while parsing arguments {Arguments}", arguments);
                _messageGroupClient.SendError(e.Message, EzdSystemType.RobotProces1);
            }
        }
    }
}
