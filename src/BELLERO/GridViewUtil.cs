/*
 * Static helpers for DataGridView. They save and apply column widths, select a column's cells,
 * show sort glyphs, refresh the displayed cells and paint a cell background in selected or normal
 * colors.
 */
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace BELLERO {
	public static class GridViewUtil {
		// 同じ数のカラム配列と、幅配列から、幅を適用する
		public static void ApplyWidth(IList columns, IList<int> setting) {
			// Applies only as many widths as both lists have, so a saved list that is shorter or
			// longer than the current columns is partly used instead of failing.
			for (int i = 0, n = System.Math.Min(setting.Count, columns.Count); i < n; ++i) {
				(columns[i] as DataGridViewColumn).Width = setting[i];
			}
		}

		// カラム配列から、幅配列を作成
		public static void StoreWidth(IList<int> setting, IList columns) {
			// The list is cleared first, so afterwards it holds exactly one width per column, in
			// column order.
			setting.Clear();
			for (var i = 0; i < columns.Count; ++i) {
				var col = columns[i] as DataGridViewColumn;
				setting.Add(col.Width);
			}
		}

		// 指定列以外のセルの選択解除
		public static void SelectOnlyColCells(DataGridView view, int col) {
			view.ClearSelection();
			SelectColCells(view, col);
		}

		// 列のセルを選択
		public static void SelectColCells(DataGridView view, int col) {
			// Adds to any existing selection; SelectOnlyColCells clears the selection before
			// calling this.
			var n = view.Rows.Count;
			for (var row = 0; row < n; ++row) {
				var cell = view[col, row];
				cell.Selected = true;
			}
		}

		// ヘッダーセルにソート方向を示すグリフ(図形)を表示する
		public static void SetSortGryph<T>(DataGridView view, ColumnComparer<T> comp) {
			SetSortGryph(view, comp.ColumnIndex, comp.SortOrder);
		}

		public static void SetSortGryph(DataGridView view, int col, SortOrder order) {
			// Only the given column shows the order and every other column is set to None. An
			// index out of range leaves no column with a glyph.
			var cols = view.ColumnCount;
			for (var i = 0; i < cols; ++i) {
				var sort = (i == col) ? order : SortOrder.None;
				view.Columns[i].HeaderCell.SortGlyphDirection = sort;
			}
		}

		public static void UpdateVisibleCells(DataGridView view) {
			// Refreshes only the displayed rows, starting at the first displayed row and counting
			// the displayed rows. With no row displayed the count is zero and the loop does not
			// run.
			var states = DataGridViewElementStates.Displayed;
			var first = view.Rows.GetFirstRow(states);
			var rows = view.Rows.GetRowCount(states);
			var cols = view.Columns.Count;
			for (var row = 0; row < rows; ++row) {
				for (var col = 0; col < cols; ++col) {
					view.UpdateCellValue(col, first + row);
				}
			}
		}

		// セルが選択状態かどうか
		public static bool IsSelectedState(DataGridViewElementStates stat) {
			return (stat & DataGridViewElementStates.Selected) == DataGridViewElementStates.Selected;
		}

		// 文字描画用にブラシを取得
		public static SolidBrush ForeBrush(DataGridViewCellPaintingEventArgs e) {
			// Returns a new brush on each call, and the caller must dispose it, as DrawBackground
			// does.
			if (IsSelectedState(e.State)) {
				return new SolidBrush(e.CellStyle.SelectionForeColor);
			}
			return new SolidBrush(e.CellStyle.ForeColor);
		}

		// 背景描画用のブラシを取得
		public static SolidBrush BackBrush(DataGridViewCellPaintingEventArgs e) {
			if (IsSelectedState(e.State)) {
				return new SolidBrush(e.CellStyle.SelectionBackColor);
			}
			return new SolidBrush(e.CellStyle.BackColor);
		}

		// 背景描画
		public static void DrawBackground(DataGridViewCellPaintingEventArgs e) {
			var backBrush = BackBrush(e);
			e.Graphics.FillRectangle(backBrush, e.CellBounds);
			backBrush.Dispose();
			// The grid paints only the border and the focus rectangle, which leaves the cell
			// content to the caller.
			e.Paint(e.ClipBounds, DataGridViewPaintParts.Border | DataGridViewPaintParts.Focus);
		}
	}
}
