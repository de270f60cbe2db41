/*
 * Request that only forwards its token to RequestBase and adds no members.
 */
using System.Diagnostics.CodeAnalysis;
using BRIVOTEC.Desktop.Common.Base;

namespace BRIVOTEC.Desktop.Common;

[ExcludeFromCodeCoverage]
public class WydrukKorespondencjiWychodzacejRequest : RequestBase
{
    public WydrukKorespondencjiWychodzacejRequest(string token) : base(token)
    {
    }
}
