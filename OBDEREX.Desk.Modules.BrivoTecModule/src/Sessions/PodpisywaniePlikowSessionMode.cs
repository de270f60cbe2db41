/*
 * A signing session mode that fits the ISessionMode contract but does no work: Run always throws
 * NotSupportedException and Dispose does nothing.
 */
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Session;
using System;
using System.Threading.Tasks;
using System.Threading;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Sessions
{
    /// <seealso cref="OBDEREX.Desk.Modules.BrivoTecModule.Common.Session.ISessionMode" />
    public class PodpisywaniePlikowSessionMode : ISessionMode
    {
        
        /// <summary>
        /// Has no default value, so it stays null unless it is set.
        /// </summary>
        public string Name { get; set; }

        public Task Run(ArgumentyStartuResponse startArgs, CancellationToken cancellationToken = default)
        {
            throw new NotSupportedException();
        }


        public void Dispose()
        {

        }

    }
}
