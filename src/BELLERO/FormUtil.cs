/*
 * Static helpers for Windows Forms code: anchor presets, moving and resizing controls, screen
 * geometry, filling combo boxes, parsing control text, mapping keys to digits and walking control
 * trees. The methods are independent, and none keeps state between calls. The parsing helpers turn
 * any failure into a ControlException that carries the offending control, so a caller can report
 * the error against that control. The size helpers clamp widths and heights at zero, the form
 * movers adjust a position against the form's screen, and both tree walkers recurse depth first.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace BELLERO {
	public class FormUtil {
		/// <summary>
		/// Preset anchor combinations. All stretches a control both ways with its parent. Top pins
		/// it to the top edge and stretches it horizontally. Left and Right pin it to one side and
		/// stretch it vertically.
		/// </summary>
		public static readonly AnchorStyles AnchorStylesAll = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
		public static readonly AnchorStyles AnchorStylesTop = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
		public static readonly AnchorStyles AnchorStylesLeft = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
		public static readonly AnchorStyles AnchorStylesRight = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;

		/// <summary>
		/// Point is a value type, so Location is read into a copy, shifted by the relative amount
		/// and written back.
		/// </summary>
		public static void Offset(Control control, int x, int y) {
			var pos = control.Location;
			pos.X += x;
			pos.Y += y;
			control.Location = pos;
		}

		/// <summary>
		/// Grows or shrinks a control by a delta and clamps each dimension at zero: a 30x20 control
		/// offset by (-50, 5) becomes 0x25.
		/// </summary>
		public static void OffsetSize(Control control, int x, int y) {
			var size = control.Size;
			size.Width += x;
			size.Height += y;
			if (size.Width < 0) {
				size.Width = 0;
			}
			if (size.Height < 0) {
				size.Height = 0;
			}
			control.Size = size;
		}

		/// <summary>
		/// Returns the smallest rectangle covering every monitor. When monitors are not aligned, it
		/// can include areas that no monitor shows. With no screens it yields an empty rectangle at
		/// the origin.
		/// </summary>
		public static Rectangle DesktopBounds() {
			var screens = Screen.AllScreens;
			var nScreens = screens.Length;
			if (nScreens == 0) {
				return new Rectangle(0, 0, 0, 0);
			}

			var bounds = screens[0].Bounds;
			for (var i = 1; i < nScreens; ++i) {
				bounds = Rectangle.Union(bounds, screens[i].Bounds);
			}
			return bounds;
		}

		/// <summary>
		/// The largest width and the largest height are taken separately, so they may come from
		/// different screens: monitors of 1920x1080 and 1280x1440 give 1920x1440.
		/// </summary>
		public static Size MaxScreenSize() {
			var screens = Screen.AllScreens;
			var nScreens = screens.Length;
			if (nScreens == 0) {
				return new Size(0, 0);
			}

			var size = screens[0].Bounds.Size;
			for (var i = 1; i < nScreens; ++i) {
				size.Width = Math.Max(screens[i].Bounds.Width, size.Width);
				size.Height = Math.Max(screens[i].Bounds.Height, size.Height);
			}
			return size;
		}

		/// <summary>
		/// Only the left, right and middle buttons are checked; the extra X buttons do not count as
		/// pushed.
		/// </summary>
		public static bool AnyMouseButtonPushed() {
			var buttons = Control.MouseButtons;
			if ((buttons & MouseButtons.Left) != 0) {
				return true;
			}
			if ((buttons & MouseButtons.Right) != 0) {
				return true;
			}
			if ((buttons & MouseButtons.Middle) != 0) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// FindStringExact returns -1 when no item matches, and setting SelectedIndex to -1 clears
		/// the selection rather than keeping the previous one.
		/// </summary>
		public static void SelectStringExact(ComboBox control, string s) {
			control.SelectedIndex = control.FindStringExact(s);
		}

		/// <summary>
		/// Only families that offer a regular style are listed, so fonts available only in bold or
		/// italic are left out.
		/// </summary>
		public static void AddFontNames(ComboBox control) {
			foreach (var fam in FontFamily.Families) {
				if (fam.IsStyleAvailable(FontStyle.Regular)) {
					control.Items.Add(fam.Name);
				}
			}
		}

		public static void AddValues<T>(ComboBox control, IEnumerable<T> values) {
			foreach (var i in values) {
				control.Items.Add(i.ToString());
			}
		}

		public static void AddInts(ComboBox control, int[] values) {
			foreach (var value in values) {
				control.Items.Add(value.ToString());
			}
		}

		// パディング処理
		public static void SubPadding(ref Rectangle rect, Padding padding) {
			// Shrinks the rectangle inward by the padding on each side and clamps it at zero:
			// (0,0,100,50) with padding 10 on all sides becomes (10,10,80,30).
			rect.X += padding.Left;
			rect.Y += padding.Top;
			rect.Width -= (padding.Left + padding.Right);
			rect.Height -= (padding.Top + padding.Bottom);
			if (rect.Width < 0) {
				rect.Width = 0;
			}
			if (rect.Height < 0) {
				rect.Height = 0;
			}
		}

		// 整数値のパース
		public static int ParseInt(Control ctrl) {
			// Any failure from int.Parse, such as empty, non-numeric or overflowing text, is
			// rethrown as a ControlException that carries the control and the original exception.
			try {
				return int.Parse(ctrl.Text);
			} catch(Exception ex) {
				throw new ControlException(ctrl, ex.Message, ex);
			}
		}

		// 整数値のパースと値範囲指定
		public static int ParseInt(Control ctrl, int min, int max) {
			// min and max are inclusive. Both the range checks and parse failures end in the
			// catch, which wraps them in a ControlException for the same control with the same
			// message.
			try {
				var value = int.Parse(ctrl.Text);
				if (value < min) {
					throw new ControlException(ctrl, string.Format(Properties.Resources.StringNumberTooSmall, min));
				}
				if (value > max) {
					throw new ControlException(ctrl, string.Format(Properties.Resources.StringNumberTooLarge, max));
				}
				return value;
			} catch(Exception ex) {
				throw new ControlException(ctrl, ex.Message, ex);
			}
		}

		// 整数値のパース
		public static long ParseLong(Control ctrl) {
			try {
				return long.Parse(ctrl.Text);
			} catch(Exception ex) {
				throw new ControlException(ctrl, ex.Message, ex);
			}
		}

		// キーから0-9の数字を取得
		public static int NoFromKeys(Keys key) {
			// Maps top-row digit keys and numeric keypad keys to 0-9 by their offset from the zero
			// key, because each range is contiguous in Keys. D7 gives 7, NumPad3 gives 3, and any
			// other key gives -1.
			if (key >= Keys.D0 && key <= Keys.D9) {
				return key - Keys.D0;
			}
			if (key >= Keys.NumPad0 && key <= Keys.NumPad9) {
				return key - Keys.NumPad0;
			}
			return -1;
		}

		// ヒットテスト: マウスの位置から子コントロールを求める
		public static Control HitTest(Control.ControlCollection controls, Point pos) {
			// pos must be in the parent's client coordinates, as Bounds is. The first enabled,
			// visible match in collection order wins, which in Windows Forms is the front of the
			// z-order.
			foreach (Control ctrl in controls) {
				if (!ctrl.Enabled || !ctrl.Visible) {
					continue; // 無効、あるいは非表示コントロールは無視
				}
				if (ctrl.Bounds.Contains(pos)) {
					return ctrl;
				}
			}
			return null;
		}

		public static bool Capture(IEnumerable<Control> controls) {
			// Returns true as soon as any control holds mouse capture; an empty sequence gives
			// false.
			foreach (var control in controls) {
				if (control.Capture) {
					return true;
				}
			}
			return false;
		}

		public static List<Control> GetComponents(Control control) {
			// Collects the control itself, then all its descendants in depth-first pre-order.
			var ls = new List<Control>();
			ls.Add(control);
			foreach (Control child in control.Controls) {
				var sub = GetComponents(child);
				ls.AddRange(sub);
			}
			return ls;
		}

		public static List<Control> GetDescendants(Control control) {
			// Works like GetComponents but leaves out the starting control; each child is followed
			// by its own descendants.
			var ls = new List<Control>();
			foreach (Control child in control.Controls) {
				ls.Add(child);
				var childLs = GetDescendants(child);
				ls.AddRange(childLs);
			}
			return ls;
		}

		public static Rectangle[] GetBounds(IList<Control> controls) {
			var count = controls.Count;
			// Takes a snapshot of each control's Bounds in list order; moving the controls later
			// does not change the array.
			var ret = new Rectangle[count];
			for (var i = 0; i < count; ++i) {
				ret[i] = controls[i].Bounds;
			}
			return ret;
		}

		// フォームを、画面内に補正して移動
		public static void MoveFormLeftTop(Control control, Point pt) {
			// Builds the target rectangle at pt with the current size and lets SizeUtil.Bound
			// adjust it against the bounds of the control's screen. Only the resulting location is
			// applied.
			var rc = new Rectangle(pt, control.Size);
			var bounds = Screen.FromControl(control).Bounds;
			SizeUtil.Bound(ref rc, bounds);
			control.Location = rc.Location;
		}

		// フォームを、右上が指定点になるように移動
		public static void MoveFormRightTop(Control control, Point pt) {
			// Turns the requested top-right corner into a top-left one by subtracting the width,
			// then applies the same screen adjustment.
			MoveFormLeftTop(control, new Point(pt.X - control.Width, pt.Y));
		}

		// 親の TabPage を取得
		public static TabPage ParentTab(Control control) {
			// The search starts with the control itself, so a TabPage passed in is returned as is.
			// Null comes back when no ancestor is a TabPage.
			while (control != null) {
				var tabPage = control as TabPage;
				if (tabPage != null) {
					return tabPage;
				}
				control = control.Parent;
			}
			return null;
		}

		// トラックバーを、不正値にならないように値を設定
		public static void SetTrackbarValue(TrackBar tb, int value) {
			// Clamping first avoids the ArgumentOutOfRangeException that TrackBar.Value throws for
			// values outside Minimum..Maximum.
			if (value > tb.Maximum) {
				value = tb.Maximum;
			}
			if (value < tb.Minimum) {
				value = tb.Minimum;
			}
			tb.Value = value;
		}
	}
}
