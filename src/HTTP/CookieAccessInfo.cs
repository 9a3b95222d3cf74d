/*
 * Holds the access scope of an HTTP cookie: its domain, its path, whether it is secure-only and
 * whether scripts may read it. The constructors take these values directly or copy them from a
 * Cookie. scriptAccessible is true unless it is passed in.
 */
using UnityEngine;

namespace HTTP
{
	public sealed class CookieAccessInfo {
		public string domain;
		public string path;
		public bool secure;
		public bool scriptAccessible = true;

		public CookieAccessInfo(string domain, string path) {
			this.domain = domain;
			this.path = path;
		}

		public CookieAccessInfo(string domain, string path, bool secure) {
			this.domain = domain;
			this.path = path;
			this.secure = secure;
		}

		public CookieAccessInfo(string domain, string path, bool secure, bool scriptAccessible) {
			this.domain = domain;
			this.path = path;
			this.secure = secure;
			this.scriptAccessible = scriptAccessible;
		}

		public CookieAccessInfo(Cookie cookie) {
			this.domain = cookie.domain;
			this.path = cookie.path;
			this.secure = cookie.secure;
			this.scriptAccessible = cookie.scriptAccessible;
		}
	}
}
