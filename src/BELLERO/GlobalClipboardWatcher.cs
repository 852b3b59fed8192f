/*
 * Holds one ClipboardWatcher, created on first use of the class and shared through Get.
 */
namespace BELLERO {
	public class GlobalClipboardWatcher {
		public static ClipboardWatcher singleton = new ClipboardWatcher();
		public static ClipboardWatcher Get { get { return singleton; } }
	}
}
