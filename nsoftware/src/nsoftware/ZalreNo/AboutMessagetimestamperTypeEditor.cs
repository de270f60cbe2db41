using System;
using System.Runtime.InteropServices;

namespace nsoftware.ZalreNo
{
	/// <summary>
	/// Type editor displaying information about the Messagetimestamper component.
	/// </summary>
	[ComVisible(false)]
	public class AboutMessagetimestamperTypeEditor: sbx200a
	{
		/// <summary>
		/// An empty constructor; all behavior comes from sbx200a.
		/// </summary>
		public AboutMessagetimestamperTypeEditor()
		{
		}
	}
}
