/*
 * Empty abstract base for response objects; it holds no state.
 */
namespace BRIVOTEC.Desktop.Common.Base
{
    public abstract class ResponseBase
    {
        protected ResponseBase()
        {
        }
    }
}
