/*
 * Edits the archive extension list on a private copy of Settings. The Settings setter clones its
 * input, Load fills the combo box from that copy, and the OK click writes the combo text back into
 * it. The caller reads the Settings property after an OK result and decides whether to apply it,
 * so Cancel leaves the source object untouched. Settings must be assigned before the form loads,
 * because Load reads it.
 */
using System;
using System.Windows.Forms;

namespace ShortcutEditor
{
    partial class FormSettings : Form
    {
        #region Fields

        Settings settings;

        #endregion Fields

        #region Constructors

        public FormSettings()
        {
            InitializeComponent();

            BELLERO.FontUtil.ChangeFontUseAscent(this, BELLERO.FontPool.Get.GetFont(Font.SizeInPoints));
        }

        #endregion Constructors

        #region Properties

        public Settings Settings
        {
            get { return settings; }
            // Cloning here keeps the dialog's edits off the caller's instance; the getter returns
            // the edited copy.
            set { settings = value.Clone(); }
        }

        #endregion Properties

        #region Methods - instance

        void FormSettings_Load(object sender, EventArgs e)
        {
            // Offers one preset list of extensions; the current value goes into the editable text,
            // so it shows even when it differs from the preset.
            comboBoxArchiveExts.Items.Add("zip;lzh;rar;cab;gz;tgz;arj");

            comboBoxArchiveExts.Text = settings.ArchiveExts;
        }

        void UpdateDataImpl()
        {
            settings.ArchiveExts = comboBoxArchiveExts.Text;
        }

        /// <summary>
        /// Returns false after showing the error when copying fails. A ControlException also moves
        /// focus to the control it carries, so the user lands on the field to correct.
        /// </summary>
        bool UpdateData()
        {
            try
            {
                UpdateDataImpl();
            }
            catch (BELLERO.ControlException xce)
            {
                new BELLERO.FormError().ShowDialog(this, "", xce);
                xce.Control.Focus();

                return false;
            }
            catch (Exception xe)
            {
                new BELLERO.FormError().ShowDialog(this, "", xe);

                return false;
            }

            return true;
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            if (!UpdateData())
                return;

            DialogResult = DialogResult.OK;
            Close();
        }

        #endregion Methods - instance

    }
}
