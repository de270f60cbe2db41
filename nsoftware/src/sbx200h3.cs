/*
 * Copies certificates, CRLs and OCSP responses in both directions between SecureBlackbox storages
 * (TElCustomCertStorage, TElCustomCRLStorage, TElOCSPResponseStorage) and the collections sbx200t,
 * sbx200ab and sbx200ac. Each method first clears the target if asked, returns early on a null
 * source, then walks the source from index 0 to Count-1. Copying into an sbx200 collection builds
 * a new wrapper for each entry, fills it from that entry, and only then passes it to target.e. If
 * filling throws, the wrapper goes through sbx200hu.a and the exception is rethrown, so entries
 * copied earlier stay in the target. Overloads without copyPrivateKey pass true.
 */
using System;

using SBX509;
using SBCRL;
using SBCustomCertStorage;
using SBCRLStorage;
using SBOCSPStorage;

public class sbx200h3 {

	/// <summary>
	/// Clearing happens before the null check, so clear=true with a null certificate just empties
	/// the target.
	/// </summary>
	public static void a(SBX509.TElX509Certificate certificate, sbx200t target, bool clear, bool copyPrivateKey) {
		sbx200v item;
		if (clear) {
			target.Clear();
		}
		if (certificate == null) {
			return;
		}
		item = new sbx200v();
		try {
			item.a(certificate, copyPrivateKey);
		}
		catch (Exception) {
			object released = item;
			sbx200hu.a(ref released);
			item = (sbx200v)released;
			throw;
		}
		target.e(item);
	}

	/// <summary>
	/// Same as the four-argument overload with copyPrivateKey set to true.
	/// </summary>
	public static void a(sbx200t source, SBCustomCertStorage.TElCustomCertStorage target, bool clear) {
		sbx200h3.a(source, target, clear, true);
	}

	public static void a(sbx200t source, SBCustomCertStorage.TElCustomCertStorage target, bool clear, bool copyPrivateKey) {
		int last;
		int index;
		if (clear) {
			target.Clear();
		}
		if (source == null) {
			return;
		}
		last = source.get_Count() - 1;
		index = 0;
		// On an empty source last is -1 and the loop is skipped. Otherwise last++ turns it into an
		// exclusive end: with Count 3, last becomes 3 and indices 0, 1 and 2 are copied.
		if (index > last) {
			return;
		}
		last++;
		do {
			target.Add(source.a(index).bj(), copyPrivateKey);
			index++;
		} while (index != last);
	}

	public static void a(SBCustomCertStorage.TElCustomCertStorage source, sbx200t target, bool clear) {
		sbx200h3.a(source, target, clear, true);
	}

	public static void a(SBCustomCertStorage.TElCustomCertStorage source, sbx200t target, bool clear, bool copyPrivateKey) {
		sbx200v item;
		int last;
		int index;
		if (clear) {
			target.Clear();
		}
		if (source == null) {
			return;
		}
		last = source.Count - 1;
		index = 0;
		if (index > last) {
			return;
		}
		last++;
		do {
			item = new sbx200v();
			try {
				item.a(source[index], copyPrivateKey);
			}
			catch (Exception) {
				object released = item;
				sbx200hu.a(ref released);
				item = (sbx200v)released;
				throw;
			}
			target.e(item);
			index++;
		} while (index != last);
	}

	/// <summary>
	/// When Chain is set, its entries are added instead of the certificate passed in, and an empty
	/// Chain adds nothing. Each add uses copyPrivateKey false and does not clear again.
	/// </summary>
	public static void a(SBX509.TElX509Certificate certificate, sbx200t target, bool clear) {
		int last;
		int index;
		if (clear) {
			target.Clear();
		}
		if (certificate == null) {
			return;
		}
		if (certificate.Chain == null) {
			sbx200h3.a(certificate, target, false, false);
			return;
		} else {
			last = certificate.Chain.Count - 1;
			index = 0;
			if (index > last) {
				return;
			}
			last++;
			do {
				sbx200h3.a(certificate.Chain[index], target, false, false);
				index++;
			} while (index != last);
		}
	}

	public static void a(sbx200ab source, SBCRLStorage.TElCustomCRLStorage target, bool clear) {
		int last;
		int index;
		if (clear) {
			target.Clear();
		}
		if (source == null) {
			return;
		}
		last = source.get_Count() - 1;
		index = 0;
		if (index > last) {
			return;
		}
		last++;
		do {
			target.Add(source.b(index).r());
			index++;
		} while (index != last);
	}

	public static void a(SBCRLStorage.TElCustomCRLStorage source, sbx200ab target, bool clear) {
		sbx200a6 item;
		int last;
		int index;
		if (clear) {
			target.Clear();
		}
		if (source == null) {
			return;
		}
		last = source.Count - 1;
		index = 0;
		if (index > last) {
			return;
		}
		last++;
		do {
			// The wrapper's r() result is cast to TElCertificateRevocationList and filled with
			// Assign from the source entry.
			item = new sbx200a6();
			try {
				((SBCRL.TElCertificateRevocationList)item.r()).Assign(source[index]);
			}
			catch (Exception) {
				object released = item;
				sbx200hu.a(ref released);
				item = (sbx200a6)released;
				throw;
			}
			target.e(item);
			index++;
		} while (index != last);
	}

	public static void a(sbx200ac source, SBOCSPStorage.TElOCSPResponseStorage target, bool clear) {
		int last;
		int index;
		if (clear) {
			target.Clear();
		}
		if (source == null) {
			return;
		}
		last = source.get_Count() - 1;
		index = 0;
		if (index > last) {
			return;
		}
		last++;
		do {
			target.Add(source.b(index).m());
			index++;
		} while (index != last);
	}

	public static void a(SBOCSPStorage.TElOCSPResponseStorage source, sbx200ac target, bool clear) {
		sbx200c4 item;
		int last;
		int index;
		if (clear) {
			target.Clear();
		}
		if (source == null) {
			return;
		}
		last = source.Count - 1;
		index = 0;
		if (index > last) {
			return;
		}
		last++;
		do {
			// The wrapper's m() result is filled with Assign from the source response before the
			// wrapper is passed to target.e.
			item = new sbx200c4();
			try {
				item.m().Assign(source[index]);
			}
			catch (Exception) {
				object released = item;
				sbx200hu.a(ref released);
				item = (sbx200c4)released;
				throw;
			}
			target.e(item);
			index++;
		} while (index != last);
	}
}
