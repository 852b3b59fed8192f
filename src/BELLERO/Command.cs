/*
 * Base for UI commands: a subclass puts its work in DoImpl, and the event helpers route menu
 * clicks and mouse presses into it. Click records the sender and event arguments before calling
 * Do, so DoImpl and IsRClicked can read them. Do reports exceptions in a FormError dialog over
 * parent and SilentDo ignores them. Can probes availability by running DoImpl without executing.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics.Contracts;

namespace BELLERO
{
    /// <summary>
    /// イベントから実行メソッドを分離するコマンド・デザインパターン
    /// </summary>
    public abstract class Command
    {
        /// <summary>
        /// These hold the last event seen by Click and stay null until the first click.
        /// </summary>
        protected Control parent = null;
        protected EventArgs e = null;
        protected object sender = null;

        public Command(Control parent)
        {
            this.parent = parent;
        }

        /// <summary>
        /// Menu のクリックをコマンドに接続
        /// </summary>
        /// <param name="item">MenuItem</param>
        public virtual void ConnectMenu(ToolStripMenuItem item)
        {
            ConnectMenuL(item);
        }

        /// <summary>
        /// 実際の動作
        /// </summary>
        /// <param name="exec">実際のコマンドを実行する時 true、実行可能か調べるだけの時 false</param>
        public abstract void DoImpl(bool exec);

        /// <summary>
        /// 現在の設定状態で、コマンドの実行が可能か調べる
        /// </summary>
        /// <returns>可能なら true</returns>
        public bool Can()
        {
            // DoImpl(false) must throw when the command is unavailable and change nothing
            // otherwise; an exception of any type counts as not available.
            try
            {
                DoImpl(false);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public void Do()
        {
            try
            {
                DoImpl(true);
            }
            catch (Exception ex)
            {
                // The dialog is owned by parent, the control passed to the constructor.
                new FormError().ShowDialog(parent, "", ex);
            }
        }

        public void SilentDo()
        {
            try
            {
                DoImpl(true);
            }
            catch
            {
            }
        }

        public bool IsRClicked
        {
            // False when there was no event yet or when the last one was not a mouse event.
            get { return ((e as MouseEventArgs) != null) && (((MouseEventArgs)e).Button == MouseButtons.Right); }
        }

        public void Click(object sender, EventArgs e)
        {
            this.e = e;
            this.sender = sender;
            Do();
        }

        public void MouseDownL(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
                return;
            Click(sender, e);
        }

        public void MouseDownR(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right)
                return;
            Click(sender, e);
        }

        public void MenuMouseDownR(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right)
                return;
            // The menu closes before the command runs.
            MenuUtil.Close(sender as ToolStripMenuItem);
            Click(sender, e);
        }

        /// <summary>
        /// item をクリックすればコマンドが実行されるようにする
        /// </summary>
        /// <param name="item"></param>
        public void ConnectMenuL(ToolStripMenuItem item)
        {
            item.Click += new EventHandler(Click);
        }

        /// <summary>
        /// item をクリックまたは右ボタンで押せばコマンドが実行されるようにする
        /// </summary>
        /// <param name="item"></param>
        public void ConnectMenuLR(ToolStripMenuItem item)
        {
            // Left clicks arrive through Click; right button presses are filtered in
            // MenuMouseDownR.
            item.Click += new EventHandler(Click);
            item.MouseDown += new MouseEventHandler(MenuMouseDownR);
        }
    }
}
