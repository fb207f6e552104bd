/*
 * A small fixed dialog telling the user that the program is already running and where to find it.
 * OK or Enter closes it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CylaRio.GUI
{
    /// <summary>
    /// Meldet, dass das Programm bereits läuft.
    /// </summary>
    public class AlreadyRunning : Form
    {
        private Label LB_Message;
        private Button BT_OK;

        public AlreadyRunning()
        {
            InitializeComponent();
            // The product name comes from the application's assembly metadata.
            LB_Message.Text = string.Format("{0} läuft bereits. Sie finden es im Infobereich der Taskleiste.", Application.ProductName);
        }

        private void BT_OK_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void InitializeComponent()
        {
            this.LB_Message = new Label();
            this.BT_OK = new Button();
            this.SuspendLayout();
            // 
            // LB_Message
            // 
            this.LB_Message.Location = new Point(12, 12);
            this.LB_Message.Name = "LB_Message";
            this.LB_Message.Size = new Size(300, 40);
            // 
            // BT_OK
            // 
            this.BT_OK.Location = new Point(227, 60);
            this.BT_OK.Name = "BT_OK";
            this.BT_OK.Size = new Size(85, 26);
            this.BT_OK.Text = "OK";
            this.BT_OK.Click += new EventHandler(this.BT_OK_Click);
            // 
            // AlreadyRunning
            // 
            this.AcceptButton = this.BT_OK;
            this.ClientSize = new Size(324, 98);
            this.Controls.Add(this.LB_Message);
            this.Controls.Add(this.BT_OK);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "AlreadyRunning";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Bereits gestartet";
            this.ResumeLayout(false);
        }
    }
}
