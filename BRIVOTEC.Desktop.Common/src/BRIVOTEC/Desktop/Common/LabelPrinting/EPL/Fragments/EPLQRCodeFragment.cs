/*
 * Describes one QR code element of a label and renders it as a comma-separated printer command
 * starting with b. Settings come from QRCodeAttributes or from XML under the QRCode type name. The
 * nullable model, correction level and input mode stay null unless set, and PrintModel then drops
 * their fields. The two dictionaries translate the correction level and input mode enums into the
 * single letters the command uses.
 */
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;
using System.Collections.Generic;
using BRIVOTEC.Desktop.Common.LabelPrinting.EPL.Attributes;
using BRIVOTEC.Desktop.Common.LabelPrinting.EPL.Fragments;
using FileMonitor.Common.Enums;

namespace BRIVOTEC.Desktop.Common.LabelPrinting.EPL.Fragments
{
    [XmlType("QRCode")]
    public class EPLQRCodeFragment : EPLCodeFragmentBase
    {
        /// <summary>
        /// Each correction level maps to one letter; a level outside these four makes PrintModel
        /// throw KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<QRErrorCorrectionLevel, string> CorrectionLevels =
            new Dictionary<QRErrorCorrectionLevel, string>()
            {
                {QRErrorCorrectionLevel.Default, "M"},
                {QRErrorCorrectionLevel.HighestErrorCorrectionLeastData, "H"},
                {QRErrorCorrectionLevel.LowerErrorCorrection, "L"},
                {QRErrorCorrectionLevel.OptimizedForCorrectionOverData, "Q"}
            };

        private static readonly Dictionary<QRDataInputMode, string> DataInputModes =
            new Dictionary<QRDataInputMode, string>()
            {
                {QRDataInputMode.AutomaticDataSelect, "A"},
                {QRDataInputMode.ManualDataMode, "M"}
            };

        /// <summary>
        /// Parameterless constructor for XmlSerializer; ScaleFactor starts at 1 unless the XML
        /// sets it.
        /// </summary>
        public EPLQRCodeFragment()
        {
            // The DefaultValue of the scale, which the serializer leaves out of the XML.
            ScaleFactor = 1;
        }

        /// <summary>
        /// A null attributes argument gives scale 1 and leaves the model, correction level and
        /// input mode null.
        /// </summary>
        public EPLQRCodeFragment(int x, int y, string data, QRCodeAttributes attributes = null) : base(x, y, data)
        {
            attributes = attributes ?? new QRCodeAttributes();
            CodeModel = attributes.CodeModel;
            ScaleFactor = attributes.ScaleFactor;
            CorrectionLevel = attributes.CorrectionLevel;
            InputMode = attributes.InputMode;
        }

        public override string CodeName => "b";

        [XmlElement("CodeType")]
        public QRCodeModel? CodeModel { get; set; }

        public bool ShouldSerializeCodeModel => CodeModel.HasValue;

        [XmlElement("ScaleFactor")]
        [DefaultValue(1)]
        public int ScaleFactor { get; set; }

        [XmlElement("CorrectionLevel")]
        [DefaultValue(null)]
        public QRErrorCorrectionLevel? CorrectionLevel { get; set; }

        [XmlIgnore]
        public bool ShouldSerializeCorrectionLevel => CorrectionLevel.HasValue;

        [XmlElement("InputMode")]
        [DefaultValue(null)]
        public QRDataInputMode? InputMode { get; set; }

        [XmlIgnore]
        public bool ShouldSerializeInputMode => InputMode.HasValue;

        [XmlIgnore]
        public string AppendSymbol { get; set; }

        /// <summary>
        /// Builds the fields in a fixed order, and the final Where removes the null ones, so unset
        /// options leave no empty slot. A ScaleFactor below 1 is dropped as well. With X 20, Y 30,
        /// no model, scale 3, level HighestErrorCorrectionLeastData, no input mode and Data AB, the
        /// result is b20,30,Q,s3,H,"AB".
        /// </summary>
        public override string PrintModel()
        {
            var values = new[]
            {
                CodeName + this.X.ToString(),
                Y.ToString(),
                "Q",
                CodeModel.HasValue ? $"m{(int) CodeModel.Value}" : null,
                ScaleFactor >= 1 ? $"s{ScaleFactor}" : null,
                CorrectionLevel.HasValue ? CorrectionLevels[CorrectionLevel.Value] : null,
                InputMode.HasValue ? DataInputModes[InputMode.Value] : null,
                $"\"{Data}\""
            };
            return string.Join(",", values.Where(x => !string.IsNullOrEmpty(x)));
        }
    }
}
