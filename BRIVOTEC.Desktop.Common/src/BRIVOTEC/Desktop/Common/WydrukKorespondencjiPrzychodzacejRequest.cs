/*
 * Request that adds a ModelEtykiety string. Only the two-argument constructor replaces a null or
 * blank value with "EPL". ToString lists Token, ModelEtykiety and Patch.
 */
using BRIVOTEC.Desktop.Common.Base;

namespace BRIVOTEC.Desktop.Common;

public class WydrukKorespondencjiPrzychodzacejRequest(string token) : RequestBase(token)
{
    public WydrukKorespondencjiPrzychodzacejRequest(string token, string modelEtykiety) : this(token)
    {
        ModelEtykiety = string.IsNullOrWhiteSpace(modelEtykiety) ? "EPL" : modelEtykiety;
    }

    public string ModelEtykiety { get; set; }

    public override string ToString()
    {
        return $"WydrukKorespondencjiPrzychodzacejRequest {Token}, {ModelEtykiety}, {Patch}";
    }
}
