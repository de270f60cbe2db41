/*
 * Declares a string converter whose virtual conversion methods each throw EElUnicodeError
 * unconditionally, asking the caller to initialize the Unicode module; working conversions need an
 * overriding class.
 */
namespace SBStrUtils {
	using SBUtils;
	using SBBaseClasses;
	
	
	public class TElStringConverter : TSBDisposableBase {
		
		/// <summary>
		/// Left empty by the constructor and not read by the methods here.
		/// </summary>
		protected internal string FDefCharset;
		
		public TElStringConverter() : 
				base() {
			this.FDefCharset = "";
		}
		
		public virtual byte[] StrToUtf8(string Source) {
			byte[] Result = default(byte[]);
			SBUtils.__Global.SetLength(ref Result, 0);
			throw new EElUnicodeError("Unicode module is not initialized. Please execute a SBUnicode.Unit.Initialize() call at the very start of your project.");
		}
		
		public virtual string Utf8ToStr(byte[] Source) {
			string Result = "";
			throw new EElUnicodeError("Unicode module is not initialized. Please execute a SBUnicode.Unit.Initialize() call at the very start of your project.");
		}
		
		/// <summary>
		/// Throws straight away like the other methods, so no bytes come back from this class.
		/// </summary>
		public virtual byte[] StrToWideStr(string Source) {
			byte[] Result = default(byte[]);
			SBUtils.__Global.SetLength(ref Result, 0);
			throw new EElUnicodeError("Unicode module is not initialized. Please execute a SBUnicode.Unit.Initialize() call at the very start of your project.");
		}
	}
}
