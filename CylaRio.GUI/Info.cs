/*
 * The about dialog shows the product name, version and type of the connected phone system. It
 * receives the controller, or null if none is prepared.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CylaRio.Domain;

namespace CylaRio.GUI
{
    /// <summary>
    /// Hilfe/Info: Produkt, Version und die verbundene Telefonanlage.
    /// </summary>
    public class Info : Form
    {
        private Label LB_Product;
        private Label LB_Version;
        private Label LB_Pbx;
        private Button BT_OK;

        public Info(IPbxController controller)
        {
            InitializeComponent();
            LB_Product.Text = Application.ProductName;
            LB_Version.Text = "Version " + Application.ProductVersion;
            // Shows the controller's class name, for example FritzBoxController.
            LB_Pbx.Text = controller == null ? "Keine Telefonanlage verbunden." : "Telefonanlage: " + controller.GetType().Name;
        }

        private void InitializeComponent()
        {
            this.LB_Product = new Label();
            this.LB_Version = new Label();
            this.LB_Pbx = new Label();
            this.BT_OK = new Button();
            this.SuspendLayout();
            // 
            // LB_Product
            // 
            this.LB_Product.Font = new Font(this.Font.FontFamily, 12F, FontStyle.Bold);
            this.LB_Product.Location = new Point(12, 12);
            this.LB_Product.Name = "LB_Product";
            this.LB_Product.Size = new Size(300, 24);
            // 
            // LB_Version
            // 
            this.LB_Version.Location = new Point(12, 44);
            this.LB_Version.Name = "LB_Version";
            this.LB_Version.Size = new Size(300, 20);
            // 
            // LB_Pbx
            // 
            this.LB_Pbx.Location = new Point(12, 68);
            this.LB_Pbx.Name = "LB_Pbx";
            this.LB_Pbx.Size = new Size(300, 20);
            // 
            // BT_OK
            // 
            this.BT_OK.DialogResult = DialogResult.OK;
            this.BT_OK.Location = new Point(227, 100);
            this.BT_OK.Name = "BT_OK";
            this.BT_OK.Size = new Size(85, 26);
            this.BT_OK.Text = "OK";
            // 
            // Info
            // 
            this.AcceptButton = this.BT_OK;
            this.ClientSize = new Size(324, 138);
            this.Controls.Add(this.LB_Product);
            this.Controls.Add(this.LB_Version);
            this.Controls.Add(this.LB_Pbx);
            this.Controls.Add(this.BT_OK);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "Info";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Hilfe/Info";
            this.ResumeLayout(false);
        }
    }
}
