/*
 * Configures PathTraits for forward-slash paths compared case-sensitively.
 */
namespace BELLERO
{
	public class PathTraitsUri : PathTraits
	{
		public PathTraitsUri() :
			base('/', false)
		{}
	}
}
