/*
 * Holds a window's normal bounds plus its fullscreen and maximized flags.
 */
using System.Drawing;

namespace BELLERO
{
	/// <summary>
	/// ウインドウの配置設定。
	/// </summary>
	public class WindowSetting
	{
		public Rectangle NormalBounds { get; set; }
		public bool IsFullscreen { get; set; }
		public bool IsMaximized { get; set; }
	}
}
