/*
 * Declares a provider class whose only member is an empty constructor.
 */
namespace QUADARIO.CP.PrinterPreview.Providers
{
    public class AsposeProvider
    {
        public AsposeProvider()
        {
        }
    }
}
