/*
 * Holds process-wide static settings plus a counter that TickCounter raises by one per call.
 */
namespace SBSftp {
	public static class __Global {
		public static bool G_DisablePacketFragmentation = true;
		/// <summary>
		/// Evaluates to 65536.
		/// </summary>
		public static int G_DefOutboundBlockSize = 64 * 1024;
		internal static long G_TickCounter = 0;

		internal static void TickCounter() {
			G_TickCounter += 1;
		}
	}
}
