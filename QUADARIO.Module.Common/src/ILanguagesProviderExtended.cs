/*
 * Contract for a provider that returns a list of WiazaniaJezykowe items.
 */
using System.Collections.Generic;
using OBDEREX.Desk.Models.Proste.WiazaniaJezykowe;

namespace QUADARIO.Module.Common;

public interface ILanguagesProviderExtended
{
    List<WiazaniaJezykowe> ReturnLanguagesWiazania();
}
