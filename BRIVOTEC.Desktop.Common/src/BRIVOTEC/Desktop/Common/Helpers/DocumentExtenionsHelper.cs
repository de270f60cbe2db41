using System;
using System.Linq;

namespace BRIVOTEC.Desktop.Common.Helpers
{
	public static class DocumentExtenionsHelper
	{
		/// <summary>
		/// Metoda sprawdza, czy przekazane rozszerzenie, na jakie porównywany jest plik jest poprawny
		/// </summary>
		/// <param name="documentExtension">Rozszerzenie porównywanego pliku</param>
		public static void EnsureExtensionIsCorrectForWORDComparison(string documentExtension)
		{
			// Contains uses ordinal equality, so ".DOCX" or "docx" without a dot is rejected. A
			// null argument also fails the check.
			if (!DocumentExtenions.ExtensionsForWordComparison.Contains(documentExtension))
			{
				// Throws the plain Exception type, so callers can catch it only generically.
				throw new Exception(
					message: "Porównywany plik nie posiada odpowiedniego rozszerzenia, aby uruchomić go w Microsoft Word.");
			}
		}
	}
}
