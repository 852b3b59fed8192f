/*
 * Runs a folder search task on a background thread and shows its progress in a modal dialog until
 * the task ends. On Shown, the subclass's CreateTask result gets the folder, recursion flag and
 * depth limit, then a background thread runs its Exec while a 100 ms timer polls the task's
 * progress fields on the UI thread. When the thread has ended, the tick closes with Abort if the
 * task failed, closes with OK if OnFinished returns no errors, or else shows the error list and
 * leaves only OK enabled. Closing while the thread still runs asks the task to stop and waits for
 * it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using BELLERO;

namespace ShortcutEditor
{
    /// <summary>
    /// フォルダーを検索するタスクを別スレッドで実行し、進捗を表示するダイアログ。
    /// 終わると OK で閉じる。キャンセルで中断する。エラーの一覧があれば閉じずに表示する。
    /// </summary>
    abstract class FormSearchTask : Form
    {
        private ProgressBar progressBar;
        private Label labelPath;
        private ListView listViewErrs;
        private Button buttonOK;
        private Button buttonCancel;
        private System.Windows.Forms.Timer timer;
        private Thread thread;
        /// <summary>
        /// Shared by the worker thread, which runs Exec, and the UI thread, whose timer reads its
        /// progress and results.
        /// </summary>
        private SearchFolderTask task;
        private SimpleListViewManager<ShellListErr> errsManager = new SimpleListViewManager<ShellListErr>();

        /// <summary>
        /// 検索するフォルダー
        /// </summary>
        public ItemIDList Idl;

        /// <summary>
        /// サブフォルダーを含むか
        /// </summary>
        public bool Recursive;

        /// <summary>
        /// 再帰最大階層数。-1 は無制限。
        /// </summary>
        public int MaxLevel = -1;

        /// <summary>
        /// 検索の失敗
        /// </summary>
        public Exception Err;

        public FormSearchTask()
        {
            InitializeComponent();

            FontUtil.ChangeFontNoSize(this, FontPool.Get.GetFont(this.Font.SizeInPoints));
        }

        /// <summary>
        /// 実行するタスクを作る。
        /// </summary>
        protected abstract SearchFolderTask CreateTask();

        /// <summary>
        /// 終わったタスクから結果を受け取り、一覧に表示するエラーを返す。
        /// </summary>
        protected abstract List<ShellListErr> OnFinished(SearchFolderTask task);

        /// <summary>
        /// Keeps the ModalCounter reference held for the whole modal loop. Because this hides the
        /// base method with new, the counter is taken only when the call is made through a
        /// FormSearchTask reference.
        /// </summary>
        public new DialogResult ShowDialog(IWin32Window owner)
        {
            using (new ReferenceCounter(ModalCounter.Get))
            {
                return base.ShowDialog(owner);
            }
        }

        private void FormSearchTask_Shown(object sender, EventArgs e)
        {
            // The public fields are copied into the task before the thread starts, so they must be
            // set before the dialog is shown.
            task = CreateTask();
            task.Idl = Idl;
            task.Recursive = Recursive;
            task.MaxLevel = MaxLevel;
            thread = new Thread(task.Exec);
            // A background thread does not keep the process alive if the application exits during
            // a search.
            thread.IsBackground = true;
            thread.Start();
            timer.Start();
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            // Maximum is kept at 1 or more, so a ProgressMax of 0 becomes 1. Value is clamped into
            // range because ProgressBar throws outside it: for example, Progress 7 with Maximum 5
            // gives 5.
            progressBar.Maximum = Math.Max(1, task.ProgressMax);
            progressBar.Value = Math.Max(0, Math.Min(progressBar.Maximum, task.Progress));
            labelPath.Text = task.ProgressPath;
            // The worker is still running, so only the progress is refreshed on this tick.
            if (thread.IsAlive)
            {
                return;
            }
            timer.Stop();
            Err = task.Err;
            // A task failure closes with Abort, and OnFinished is not called.
            if (Err != null)
            {
                DialogResult = DialogResult.Abort;
                Close();
                return;
            }
            var errs = OnFinished(task);
            if (errs == null || errs.Count == 0)
            {
                DialogResult = DialogResult.OK;
                Close();
                return;
            }
            // Errors keep the dialog open. Because buttonOK carries DialogResult.OK, pressing it
            // then closes with OK.
            progressBar.Value = progressBar.Maximum;
            labelPath.Text = string.Format("{0} 件のエラーがありました。", errs.Count);
            errsManager.Data = errs;
            errsManager.UpdateCtrl();
            listViewErrs.Visible = true;
            buttonOK.Enabled = true;
            buttonCancel.Enabled = false;
        }

        private void FormSearchTask_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Reached through Cancel or any other close while searching. Join blocks the UI thread
            // until Exec returns after Terminate, and the result is forced to Cancel.
            if (thread != null && thread.IsAlive)
            {
                task.Terminate();
                thread.Join();
                DialogResult = DialogResult.Cancel;
            }
            // Stops further ticks from reading the task after the form has closed.
            timer.Stop();
        }

        private void InitializeComponent()
        {
            this.progressBar = new ProgressBar();
            this.labelPath = new Label();
            this.listViewErrs = new ListView();
            this.buttonOK = new Button();
            this.buttonCancel = new Button();
            this.timer = new System.Windows.Forms.Timer();
            this.SuspendLayout();

            this.progressBar.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.progressBar.Location = new Point(12, 12);
            this.progressBar.Size = new Size(456, 20);

            this.labelPath.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.labelPath.AutoEllipsis = true;
            this.labelPath.Location = new Point(12, 40);
            this.labelPath.Size = new Size(456, 20);

            this.listViewErrs.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.listViewErrs.Columns.Add("エラー", 220);
            this.listViewErrs.Columns.Add("パス", 220);
            this.listViewErrs.FullRowSelect = true;
            this.listViewErrs.Location = new Point(12, 68);
            this.listViewErrs.Size = new Size(456, 150);
            this.listViewErrs.View = View.Details;
            this.listViewErrs.Visible = false;
            this.errsManager.View = this.listViewErrs;

            this.buttonOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonOK.DialogResult = DialogResult.OK;
            this.buttonOK.Enabled = false;
            this.buttonOK.Location = new Point(284, 228);
            this.buttonOK.Size = new Size(88, 26);
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;

            this.buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Location = new Point(380, 228);
            this.buttonCancel.Size = new Size(88, 26);
            this.buttonCancel.Text = "キャンセル";
            this.buttonCancel.UseVisualStyleBackColor = true;

            this.timer.Interval = 100;
            this.timer.Tick += new EventHandler(this.timer_Tick);

            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(480, 266);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.labelPath);
            this.Controls.Add(this.listViewErrs);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Shown += new EventHandler(this.FormSearchTask_Shown);
            this.FormClosing += new FormClosingEventHandler(this.FormSearchTask_FormClosing);
            this.ResumeLayout(false);
        }
    }
}
