/*
 * Dispose and Free both call Dispose(true), which runs Destroy once and suppresses finalization;
 * Dispose(false) runs DestroyUnmanaged instead.
 */
namespace SBBaseClasses {
	using SBUtils;
	using SBBaseClasses;
	using System;
	
	
	public class TSBDisposableBase : System.IDisposable {
		
		protected bool FDisposed;
		
		protected virtual void Dispose(bool Disposing) {
			if (!this.FDisposed) {
				try {
					if (Disposing) {
						this.Destroy();
					}
					else {
						this.DestroyUnmanaged();
					}
				}
				finally {
					// Set even when teardown throws, so later calls do nothing.
					this.FDisposed = true;
				}
			}
		}
		
		public void Dispose() {
			this.Dispose(true);
			System.GC.SuppressFinalize(this);
		}
		
		public TSBDisposableBase() {
			this.FDisposed = false;
		}
		
		public virtual void Destroy() {
		}
		
		public virtual void DestroyUnmanaged() {
		}
		
		public void Free() {
			this.Dispose();
		}
	}
}
