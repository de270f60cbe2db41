/*
 * Plain data holder for a printer name, print data text, and hash and proxy strings, with no
 * logic.
 */
namespace OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW.Data
{
    public class PrintData
    {
        #region props
        public string Printer { get; set; }
        public string DataEPL { get; set; }

        public string Hash { get; set; }
        public string Proxy { get; set; }
        #endregion

    }
}
