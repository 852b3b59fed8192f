/*
 * Default values used elsewhere, kept as static fields, constants and properties: window bounds,
 * folder import and search options, replace settings, archive extensions, column widths, start
 * folders and the font name. The bounds, column widths and start folders are recomputed on every
 * read from the current screen, cursor and shell state. The start folder properties catch any
 * error, log it and return an empty string.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using BELLERO;
using Microsoft.Win32;

namespace ShortcutEditor
{
    /// <summary>
    /// デフォルト値 - グローバル変数の詰め合わせ
    /// </summary>
    class Default
    {
        /// <summary>
        /// 規定の配置/サイズ
        /// </summary>
        public static Rectangle NormalBounds
        {
            get
            {
                // カーソルポジションがあるスクリーンを取得し、そのスクリーンに
                // 自分を作る
                Rectangle scrnBounds = Screen.FromPoint(Cursor.Position).Bounds;

                // The 800x400 default is clamped to the screen under the cursor, one axis at a
                // time; on a 1024x300 screen it becomes 800x300. The clamped size and the screen
                // bounds are then passed to SizeUtil.CenteringRect.
                Size clientSize = new Size(800, 400);
                int cx = scrnBounds.Width;
                int cy = scrnBounds.Height;

                if (clientSize.Width > cx)
                {
                    clientSize.Width = cx;
                }

                if (clientSize.Height > cy)
                {
                    clientSize.Height = cy;
                }

                return SizeUtil.CenteringRect(scrnBounds, clientSize);
            }
        }

        /// <summary>
        /// フォルダー取り込み: サブフォルダーを含むか
        /// </summary>
        public static bool AddChildren = false;

        /// <summary>
        /// フォルダー取り込み: 再帰最大階層数
        /// </summary>
        public static int AddLevel = -1;

        /// <summary>
        /// ファイル検索: サブフォルダーを含むか
        /// </summary>
        public static bool SearchChildren = false;

        /// <summary>
        /// ファイル検索: 再帰最大階層数
        /// </summary>
        public static int SearchLevel = -1;

        /// <summary>
        /// リスト内文字列置換設定
        /// </summary>
        public static readonly ReplaceSetting ReplaceSetting = new ReplaceSetting(ReplaceOption.IgnoreCase);

        /// <summary>
        /// 置換前の置換文字列プレビュー
        /// </summary>
        public const bool ReplacePreview = true;

        /// <summary>
        /// 置換前の置換文字列プレビュー
        /// </summary>
        public const bool ReplaceWorkingDirPreview = true;

        /// <summary>
        /// [セミコロン区切り指定] アーカイブ拡張子
        /// </summary>
        public const string ArchiveExts = "zip;lzh;rar;cab;gz;tgz;arj";

        /// <summary>
        /// 列幅
        /// </summary>
        public static List<int> ColumnWidthes
        {
            get
            {
                // A new list is built on every read, so a caller can change it without affecting
                // later reads. It holds seven widths, in column order.
                return new List<int> { 32, 128, 128, 240, 128, 240, 72 };
            }
        }

        /// <summary>
        /// 既定の_[開く/保存]_ダイアログの起動フォルダーを計算
        /// 開始メニューを想定
        /// </summary>
        public static string InitialPath
        {
            get
            {
                try
                {
                    // IntPtr.Zero is passed as the owner window handle. The start menu item list
                    // is turned into the string form that ILParser.FromString reads back.
                    ItemIDList idl = ItemIDList.CreateSpecialFolder(IntPtr.Zero, CSIDL.STARTMENU);
                    return ILParser.ToString(idl);
                }
                catch (Exception err)
                {
                    // On failure the error is logged and an empty string is returned instead of
                    // throwing.
                    Log.Puts(err);
                    return "";
                }
            }
        }

        /// <summary>
        /// 検索のスタートフォルダー
        /// </summary>
        public static string InitialSearchPath
        {
            get
            {
                try
                {
                    // CSIDL.PERSONAL is the user's documents folder, given as the starting point
                    // for searches.
                    ItemIDList idl = ItemIDList.CreateSpecialFolder(IntPtr.Zero, CSIDL.PERSONAL);
                    return ILParser.ToString(idl);
                }
                catch (Exception err)
                {
                    Log.Puts(err);
                    return "";
                }
            }
        }

        /// <summary>
        /// 使用するフォント取得
        /// </summary>
        public static string FontName { get { return SystemInformation.MenuFont.Name; } }
    }
}
