/*
 * Lets the user edit the user-scoped application settings in a property grid. OK saves them,
 * Abbrechen discards the edits, and the third button asks the StartSplash it was given to reload
 * master data.
 */
using System;
using System.ComponentModel;
using System.Configuration;
using System.Drawing;
using System.Windows.Forms;

namespace CylaRio.GUI
{
    /// <summary>
    /// Das Einstellungsfenster: alle Benutzereinstellungen in einem PropertyGrid.
    /// </summary>
    public class Settings : Form
    {
        private readonly StartSplash splash;

        private PropertyGrid PG_Settings;
        private Button BT_OK;
        private Button BT_Cancel;
        private Button BT_Stammdaten;

        public Settings(StartSplash splash)
        {
            this.splash = splash;
            InitializeComponent();
            // Only properties carrying UserScopedSetting are shown, so application-scoped settings
            // stay out of the grid.
            PG_Settings.BrowsableAttributes = new AttributeCollection(new UserScopedSettingAttribute());
            PG_Settings.SelectedObject = Properties.Settings.Default;
        }

        private void BT_OK_Click(object sender, EventArgs e)
        {
            Properties.Settings.Default.Save();
            DialogResult = DialogResult.OK;
            Close();
        }

        private void BT_Cancel_Click(object sender, EventArgs e)
        {
            // The grid writes edits straight into Settings.Default, so Reload is what throws them
            // away.
            Properties.Settings.Default.Reload();
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void BT_Stammdaten_Click(object sender, EventArgs e)
        {
            splash.ManuallyDataSync();
        }

        private void InitializeComponent()
        {
            this.PG_Settings = new PropertyGrid();
            this.BT_OK = new Button();
            this.BT_Cancel = new Button();
            this.BT_Stammdaten = new Button();
            this.SuspendLayout();
            // 
            // PG_Settings
            // 
            this.PG_Settings.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.PG_Settings.Location = new Point(12, 12);
            this.PG_Settings.Name = "PG_Settings";
            this.PG_Settings.Size = new Size(460, 400);
            // 
            // BT_Stammdaten
            // 
            this.BT_Stammdaten.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.BT_Stammdaten.Location = new Point(12, 424);
            this.BT_Stammdaten.Name = "BT_Stammdaten";
            this.BT_Stammdaten.Size = new Size(150, 26);
            this.BT_Stammdaten.Text = "Stammdaten neu lesen";
            this.BT_Stammdaten.Click += new EventHandler(this.BT_Stammdaten_Click);
            // 
            // BT_OK
            // 
            this.BT_OK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.BT_OK.Location = new Point(292, 424);
            this.BT_OK.Name = "BT_OK";
            this.BT_OK.Size = new Size(85, 26);
            this.BT_OK.Text = "OK";
            this.BT_OK.Click += new EventHandler(this.BT_OK_Click);
            // 
            // BT_Cancel
            // 
            this.BT_Cancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.BT_Cancel.Location = new Point(387, 424);
            this.BT_Cancel.Name = "BT_Cancel";
            this.BT_Cancel.Size = new Size(85, 26);
            this.BT_Cancel.Text = "Abbrechen";
            this.BT_Cancel.Click += new EventHandler(this.BT_Cancel_Click);
            // 
            // Settings
            // 
            this.AcceptButton = this.BT_OK;
            this.CancelButton = this.BT_Cancel;
            this.ClientSize = new Size(484, 462);
            this.Controls.Add(this.PG_Settings);
            this.Controls.Add(this.BT_Stammdaten);
            this.Controls.Add(this.BT_OK);
            this.Controls.Add(this.BT_Cancel);
            this.Name = "Settings";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Einstellungen";
            this.ResumeLayout(false);
        }
    }
}
