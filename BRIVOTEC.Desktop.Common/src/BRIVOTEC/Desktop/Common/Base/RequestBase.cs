/*
 * Base for request objects that carry a token and a patch number. The patch is the build number of
 * the loaded FileMonitor.Run assembly, read when the object is constructed.
 */
using BRIVOTEC.Desktop.Common.Interfaces;
using System;
using System.Reflection;

namespace BRIVOTEC.Desktop.Common.Base
{
    public abstract class RequestBase : IFileMonitorPatchDto
    {
        protected RequestBase()
        {
            try
            {
                Patch = Assembly.Load("FileMonitor.Run").GetName().Version.Build;
            }
            catch (Exception)
            {

                // If the load fails, Patch stays null instead of construction failing.
                Patch = null;
            }
        }
        protected RequestBase(string token)
            : this()
        {
            Token = token;
        }

        public string Token { get; set; }
        public int? Patch
        {
            get;
            set;
        }

    }
}
