// Stand-in for BrivoTec's ICE file API: the label XML it answers the label endpoints with, built
// with the API's own label specifications (003) from the record a token names, in the printer
// language the request asks for (ModelEtykiety "ZPL" or "EPL").
using BRIVOTEC.Desktop.Common.Helpers;
using BRIVOTEC.Desktop.Common.LabelPrinting.EPL.Fragments;
using BRIVOTEC.Desktop.Common.LabelPrinting.EPL.Specification;
using BRIVOTEC.Desktop.Common.LabelPrinting.ZPL.Bases;
using BRIVOTEC.Desktop.Common.LabelPrinting.ZPL.Fragments;
using BRIVOTEC.Desktop.Common.LabelPrinting.ZPL.Specification;
using FileMonitor.Common.Enums;

namespace IceApi;

public static class Labels
{
    /// <summary>
    /// One label per record entry: the registration number (first section, which the client reads
    /// back as the label's number), the barcode of kodKreskowy, and the sender.
    /// </summary>
    public static List<string> Build(IEnumerable<Dictionary<string, string>> entries, string model)
    {
        return entries.Select(entry =>
        {
            var numer = Get(entry, "NumerRPW", "nrRkw", "numerR");
            var kod = Get(entry, "kodKreskowy", "KodKreskowyR", "kodKreskowy2");
            var nadawca = Get(entry, "NazwaNadawcy", "nazwaAdresata", "NazwaInstytucji");
            if (string.Equals(model, "ZPL", StringComparison.OrdinalIgnoreCase))
            {
                var spec = new ZPLLabelSpecification(new ZPLCodePageFragment(), null, null,
                    new ZPLRawTextFragment(new ZPLFieldOrigin(20, 20), new ZPLFieldData(numer), height: 30, width: 30),
                    new ZPLCode128BarCodeFragment(new ZPLFieldOrigin(20, 70), new ZPLFieldData(kod), barCodeHeight: 80, printInterpretation: true),
                    new ZPLRawTextFragment(new ZPLFieldOrigin(20, 190), new ZPLFieldData(nadawca), height: 25, width: 25));
                return XMLSerializerHelper<ZPLLabelSpecification>.SerializeModelToText(spec);
            }

            var epl = new EPLLabelSpecification(Darkness.Darkness7, 400, 240)
            {
                LabelSections = new List<EPLCodeFragmentBase>
                {
                    new EPLTextCodeFragment(20, 20, numer),
                    new EPLBarCodeFragment(20, 60, kod),
                    new EPLTextCodeFragment(20, 170, nadawca),
                }
            };
            return XMLSerializerHelper<EPLLabelSpecification>.SerializeModelToText(epl);
        }).ToList();
    }

    private static string Get(Dictionary<string, string> entry, params string[] keys)
    {
        foreach (var key in keys)
            if (entry.TryGetValue(key, out var value) && !string.IsNullOrEmpty(value))
                return value;
        return string.Empty;
    }
}
