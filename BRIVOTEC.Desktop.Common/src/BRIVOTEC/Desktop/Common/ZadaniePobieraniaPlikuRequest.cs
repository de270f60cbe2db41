/*
 * Request carrying only a token, passed to the base and also assigned to Token.
 */
using BRIVOTEC.Desktop.Common.Base;

namespace BRIVOTEC.Desktop.Common;

public class ZadaniePobieraniaPlikuRequest : RequestBase
{
    public ZadaniePobieraniaPlikuRequest(string token) : base(token)
    {
        Token = token;
    }
}
