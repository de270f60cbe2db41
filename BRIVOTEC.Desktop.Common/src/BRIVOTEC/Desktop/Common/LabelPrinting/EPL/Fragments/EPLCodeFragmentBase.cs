/*
 * Abstract base for one printable label element. It holds the X and Y position and the Data text,
 * and each subclass supplies its command letter in CodeName and its command line in PrintModel.
 */
using System;
using System.Xml.Serialization;
using BRIVOTEC.Desktop.Common.Interfaces;

namespace BRIVOTEC.Desktop.Common.LabelPrinting.EPL.Fragments
{
	[XmlType("LabelSection")]
	public abstract class EPLCodeFragmentBase : IRawCode
	{
		protected EPLCodeFragmentBase()
		{
			this.Data = String.Empty;
		}

		protected EPLCodeFragmentBase(int x, int y, string data)
		{
			this.X = x;
			this.Y = y;
			this.Data = data;
		}

		[XmlIgnore]
		public abstract string CodeName { get; }

		[XmlAttribute("X")]
		public int X { get; set; }

		[XmlAttribute("Y")]
		public int Y { get; set; }

		/// <summary>
		/// Zawartość kodu
		/// </summary>
		[XmlText]
		[XmlAttribute("Data")]
		public string Data { get; set; }

		public abstract string PrintModel();
	}
}
