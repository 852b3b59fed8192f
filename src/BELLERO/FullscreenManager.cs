/*
 * Switches a form between its normal window and a borderless window that covers one screen, and
 * remembers the normal bounds so they can be restored and saved. The constructor hooks the form's
 * LocationChanged and SizeChanged events; these keep NormalBounds current only while the form is
 * in normal state and not full screen. SetFullscreen saves the window state, border style and
 * TopMost flag on entry and puts them back on exit. IsFullscreenChanged fires after each real
 * change, and StoreSettings and RestoreSettings copy this state to and from a WindowSetting.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BELLERO {
	public class FullscreenManager {
		private bool fullscreen;
		/// <summary>
		/// The form's TopMost value to return to on leaving full screen; entering full screen
		/// overwrites it with form.TopMost.
		/// </summary>
		private bool topMost;
		private bool topMostOnFullscreen;
		private FormBorderStyle styleBeforeFullscreen;
		private FormWindowState stateBeforeFullscreen;
		private Form form;
		/// <summary>
		/// The last bounds the form had while normal and not full screen. It is used when leaving
		/// full screen and when storing settings.
		/// </summary>
		public Rectangle NormalBounds;
		public event EventHandler IsFullscreenChanged;

		public FullscreenManager(Form form) {
			this.form = form;
			// Seeds NormalBounds so it holds a value even if the form never moves or resizes
			// before full screen is entered.
			this.NormalBounds = form.Bounds;
			form.LocationChanged += new EventHandler(LocationChanged);
			form.SizeChanged += new EventHandler(SizeChanged);
		}

		// 管理しているフォームを取得
		public Form Form { get { return form; } }

		// フルスクリーン表示フラグ
		public bool IsFullscreen {
			get {
				return fullscreen;
			}
			set {
				SetFullscreen(value);
			}
		}

		// TopMostフラグ
		public bool TopMost {
			get {
				return topMost;
			}
			set {
				// Only records the value and leaves the form unchanged. Entering full screen
				// replaces it with the form's current flag.
				topMost = value;
			}
		}

		// フルスクリーン時にTopMostにするかどうか
		public bool TopMostOnFullscreen {
			get {
				return topMostOnFullscreen;
			}
			set {
				// フルスクリーン表示状態で　true を設定したならば、ただちに　TopMost になるようにする。
				topMostOnFullscreen = value;
				// When the option is turned off during full screen, the form stays topmost if it
				// was topmost before full screen began.
				if (fullscreen && topMostOnFullscreen) {
					form.TopMost = true;
				} else if (fullscreen && !topMostOnFullscreen && !topMost) {
					form.TopMost = false;
				}
			}
		}

		// フルスクリーン表示状態を反転させる
		public void FlipFullscreen() {
			IsFullscreen = !IsFullscreen;
		}

		// フルスクリーン表示状態に遷移する
		public void SetFullscreen(bool fullscreen) {
			// フルスクリーン表示状態に遷移する
			if (this.fullscreen == fullscreen) {
				return; // 状態が変わらないなら何もしない
			}
			if (fullscreen) {
				// The flag is set before any bounds change, so the LocationChanged and SizeChanged
				// handlers do not record the full-screen bounds as NormalBounds.
				this.fullscreen = fullscreen;
				stateBeforeFullscreen = form.WindowState;
				styleBeforeFullscreen = form.FormBorderStyle;
				topMost = form.TopMost;
				form.FormBorderStyle = FormBorderStyle.None;
				// A maximized or minimized form is first made normal so the bounds set below apply
				// to the visible window. stateBeforeFullscreen already holds the original state.
				if (form.WindowState != FormWindowState.Normal) {
					form.WindowState = FormWindowState.Normal;
				}
				// The target is the screen the form overlaps most, judged from its bounds after it
				// has left the maximized state.
				var screen = Screen.FromRectangle(form.Bounds);
				if (topMostOnFullscreen) {
					form.TopMost = true;
				}
				form.Bounds = screen.Bounds;
			} else {
				if (form.TopMost != topMost) {
					form.TopMost = topMost;
				}
				// State, style and bounds are restored while the flag is still true, so events
				// fired during the restoration are not taken as new normal bounds. The flag is
				// cleared only afterwards.
				form.WindowState = stateBeforeFullscreen;
				form.FormBorderStyle = styleBeforeFullscreen;
				form.Bounds = NormalBounds; // 閉じる時に、通常状態のフォームのサイズと位置である必要がある。
				this.fullscreen = fullscreen;
			}
			if (IsFullscreenChanged != null) {
				IsFullscreenChanged(this, EventArgs.Empty);
			}
		}

		private void LocationChanged(object sender, EventArgs e) {
			// Bounds of maximized, minimized and full-screen windows are ignored, so NormalBounds
			// keeps the restore size.
			if (form.WindowState == FormWindowState.Normal && !IsFullscreen) {
				NormalBounds = form.Bounds;
			}
		}

		private void SizeChanged(object sender, EventArgs e) {
			if (form.WindowState == FormWindowState.Normal && !IsFullscreen) {
				NormalBounds = form.Bounds;
			}
		}

		// ウインドウ設定を復帰
		public void RestoreSettings(WindowSetting setting) {
			// Saved bounds are applied only when SizeUtil.IsSize accepts them. They are first
			// passed through SizeUtil.ForceInside against the union of all screens.
			if (SizeUtil.IsSize(setting.NormalBounds)) {
				form.Bounds = SizeUtil.ForceInside(setting.NormalBounds, FormUtil.DesktopBounds());
			}
			// Full screen takes precedence when both flags are set.
			if (setting.IsFullscreen) {
				// フルスクリーン
				SetFullscreen(true);
			} else if (setting.IsMaximized) {
				// 非フルスクリーンかつ最大化
				form.WindowState = FormWindowState.Maximized;
			}
		}

		// ウインドウ設定を保存
		public void StoreSettings(WindowSetting setting) {
			// ウインドウ設定
			// In full screen the form is normal, so the state from before full screen is saved.
			setting.IsMaximized =
				(IsFullscreen ? stateBeforeFullscreen : form.WindowState) == FormWindowState.Maximized;
			setting.IsFullscreen = IsFullscreen;
			setting.NormalBounds = NormalBounds;
		}
	}
}
