namespace BRIVOTEC.Desktop.Common.Helpers
{
	/// <summary>
	/// Definiuje rozszerzenia dokumentu
	/// </summary>
	public static class DocumentExtenions
	{
		/// <summary>
		/// Every value includes the leading dot, and the comparison against them is exact and
		/// case-sensitive.
		/// </summary>
		private const string Txt = ".txt"; //Plik tekstowy ANSI/ASCII
		private const string Pdf = ".pdf"; //Portable Document Format
		private const string Doc = ".doc"; //Microsoft® Word
		private const string Dot = ".dot"; //Microsoft® Word — szablon
		private const string Wbk = ".wbk"; //Microsoft® Word — dokument kopii zapasowej
		private const string Docx = ".docx"; //Microsoft® Word Open XML
		private const string Docm = ".docm"; //Microsoft® Word Open XML z maszynopisem
		private const string Dotx = ".dotx"; //Microsoft® Word Open XML — szablon
		private const string Dotm = ".dotm"; //Microsoft® Word Open XML — szablon z maszynopisem
		private const string Docb = ".docb"; //Microsoft® Word — dokument zapisany w formacie binarnym               
		private const string Odt = ".odt";   //OpenDocument — Text
		private const string Ott = ".ott";   //OpenDocument — szablon Text        
		
		/// <summary>
		/// Extensions, for the comparison
		/// </summary>
		public static readonly string[] ExtensionsForWordComparison =
		{
			Doc,
			Dot,
			Wbk,
			Docx,
			Docm,
			Dotx,
			Dotm,
			Docb,
			Txt,
			Odt,
			Ott, Pdf
		};
	}
}
