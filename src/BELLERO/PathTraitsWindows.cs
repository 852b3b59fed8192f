/*
 * Configures PathTraits for backslash paths compared without regard to case.
 */
namespace BELLERO
{
	public class PathTraitsWindows : PathTraits
	{
		public PathTraitsWindows() :
			base('\\', true)
		{}
	}
}
