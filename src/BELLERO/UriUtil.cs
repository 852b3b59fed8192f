/*
 * Exposes one shared PathTraitsUri instance as the URI path rules.
 */
namespace BELLERO
{
	public static class UriUtil
	{
		private static PathTraits traits = new PathTraitsUri();

		/// <summary>
		/// URI の区切り規則。
		/// </summary>
		public static PathTraits Traits { get { return traits; } }
	}
}
