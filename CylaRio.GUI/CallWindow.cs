/*
 * Shows one call's direction, number, start time and possible contacts, and lets the user pick a
 * contact, write notes and, if allowed, send them to TORDEREL. The window registers a subscriber
 * with StartSplash when built and removes it when it closes, so each change to this call redraws
 * the window while it is open.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CylaRio.Domain;
using CylaRio.ITorderel;

namespace CylaRio.GUI
{
    /// <summary>
    /// Das Gesprächs- und Notizfenster zu einem Anruf.
    /// </summary>
    public class CallWindow : Form
    {
        private readonly StartSplash splash;
        private readonly Call call;
        private readonly CallSubscribers subscriber;

        private Label LB_Direction;
        private Label LB_Number;
        private Label LB_Start;
        private Label LB_Contact;
        private ComboBox CB_Contact;
        private Label LB_Notes;
        private TextBox TB_Notes;
        private Button BT_Send;

        public CallWindow(StartSplash splash, Call call, bool allowSending)
        {
            this.splash = splash;
            this.call = call;
            InitializeComponent();
            // When sending is not allowed the button is hidden and the window is for viewing and
            // notes only.
            BT_Send.Visible = allowSending;
            TB_Notes.Text = call.Notes;
            ShowCall();

            subscriber = new CallSubscribers(CallChanged);
            splash.AddCallSubscriber(subscriber);
            // Unsubscribing on close keeps later notifications from reaching a closed form.
            FormClosed += (s, e) => splash.RemoveCallSubscriber(subscriber);
        }

        private void CallChanged(Call changed)
        {
            // The test compares references, so notifications for other calls are ignored.
            if (changed == call)
            {
                // The redraw goes through Program.InvokeIfRequired with this form, because only
                // the form's thread may update its controls.
                Program.InvokeIfRequired(this, new MethodInvoker(ShowCall));
            }
        }

        private void ShowCall()
        {
            LB_Direction.Text = call.Direction == CallDirection.Inbound ? "Eingehender Anruf" : "Ausgehender Anruf";
            LB_Number.Text = "Rufnummer: " + call.Number;
            LB_Start.Text = "Beginn: " + call.Start.ToString("g") + (call.Success ? " (angenommen)" : string.Empty);
            // Clearing and refilling the list raises SelectedIndexChanged with nothing selected;
            // the handler ignores that, so call.Contact is kept.
            CB_Contact.Items.Clear();
            foreach (Contact contact in call.PossibleContacts)
            {
                CB_Contact.Items.Add(contact);
            }
            // If Contact is null or not among the possible contacts, nothing is selected.
            CB_Contact.SelectedItem = call.Contact;
        }

        private void CB_Contact_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (CB_Contact.SelectedItem != null)
            {
                call.Contact = (Contact)CB_Contact.SelectedItem;
            }
        }

        private void BT_Send_Click(object sender, EventArgs e)
        {
            // Notes are stored on the call before sending, so they are kept even if the send
            // fails.
            call.Notes = TB_Notes.Text;
            try
            {
                TorderelController.SendCallInfo(call);
                // Marked as transmitted only after SendCallInfo returns. A
                // TorderelConnectionException keeps the window open and shows its message; other
                // exceptions are not caught here.
                call.IsTransmitted = true;
                Close();
            }
            catch (TorderelConnectionException ex)
            {
                MessageBox.Show(this, ex.Message, string.Format("{0} - Fehler", Application.ProductName), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void InitializeComponent()
        {
            this.LB_Direction = new Label();
            this.LB_Number = new Label();
            this.LB_Start = new Label();
            this.LB_Contact = new Label();
            this.CB_Contact = new ComboBox();
            this.LB_Notes = new Label();
            this.TB_Notes = new TextBox();
            this.BT_Send = new Button();
            this.SuspendLayout();
            // 
            // LB_Direction
            // 
            this.LB_Direction.Font = new Font(this.Font.FontFamily, 10F, FontStyle.Bold);
            this.LB_Direction.Location = new Point(12, 12);
            this.LB_Direction.Name = "LB_Direction";
            this.LB_Direction.Size = new Size(360, 22);
            // 
            // LB_Number
            // 
            this.LB_Number.Location = new Point(12, 38);
            this.LB_Number.Name = "LB_Number";
            this.LB_Number.Size = new Size(360, 20);
            // 
            // LB_Start
            // 
            this.LB_Start.Location = new Point(12, 60);
            this.LB_Start.Name = "LB_Start";
            this.LB_Start.Size = new Size(360, 20);
            // 
            // LB_Contact
            // 
            this.LB_Contact.Location = new Point(12, 88);
            this.LB_Contact.Name = "LB_Contact";
            this.LB_Contact.Size = new Size(70, 20);
            this.LB_Contact.Text = "Kontakt:";
            // 
            // CB_Contact
            // 
            this.CB_Contact.DisplayMember = "Name";
            this.CB_Contact.DropDownStyle = ComboBoxStyle.DropDownList;
            this.CB_Contact.Location = new Point(88, 86);
            this.CB_Contact.Name = "CB_Contact";
            this.CB_Contact.Size = new Size(284, 21);
            this.CB_Contact.SelectedIndexChanged += new EventHandler(this.CB_Contact_SelectedIndexChanged);
            // 
            // LB_Notes
            // 
            this.LB_Notes.Location = new Point(12, 116);
            this.LB_Notes.Name = "LB_Notes";
            this.LB_Notes.Size = new Size(360, 20);
            this.LB_Notes.Text = "Notizen:";
            // 
            // TB_Notes
            // 
            this.TB_Notes.Location = new Point(12, 138);
            this.TB_Notes.Multiline = true;
            this.TB_Notes.Name = "TB_Notes";
            this.TB_Notes.ScrollBars = ScrollBars.Vertical;
            this.TB_Notes.Size = new Size(360, 120);
            // 
            // BT_Send
            // 
            this.BT_Send.Location = new Point(222, 268);
            this.BT_Send.Name = "BT_Send";
            this.BT_Send.Size = new Size(150, 26);
            this.BT_Send.Text = "An TORDEREL senden";
            this.BT_Send.Click += new EventHandler(this.BT_Send_Click);
            // 
            // CallWindow
            // 
            this.ClientSize = new Size(384, 306);
            this.Controls.Add(this.LB_Direction);
            this.Controls.Add(this.LB_Number);
            this.Controls.Add(this.LB_Start);
            this.Controls.Add(this.LB_Contact);
            this.Controls.Add(this.CB_Contact);
            this.Controls.Add(this.LB_Notes);
            this.Controls.Add(this.TB_Notes);
            this.Controls.Add(this.BT_Send);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "CallWindow";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Gesprächs- und Notizfenster";
            this.TopMost = true;
            this.ResumeLayout(false);
        }
    }
}
