/*
 * Exposes a single shared ModalCounter instance, created statically, through Get.
 */
namespace BELLERO
{
	public class ModalCounter : Counter
	{
		public static ModalCounter Get { get { return singleton; } }

		public ModalCounter()
		{}

		private static ModalCounter singleton = new ModalCounter();
	}
}
