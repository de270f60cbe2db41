/*
 * Request type that adds nothing to RequestBase beyond passing its token through.
 */
using BRIVOTEC.Desktop.Common.Base;

namespace BRIVOTEC.Desktop.Common;

public class DaneHurtowePodpisuRequest(string token) : RequestBase(token)
{
}
