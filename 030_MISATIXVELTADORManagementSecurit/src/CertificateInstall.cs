/*
 * Shows a sign-in dialog that takes a user name in a plain text box and a password whose
 * keystrokes are intercepted, stored at the caret position in a SecureString and in a parallel
 * character list, and displayed only as asterisks. KeyDown handles Backspace and Delete, and
 * KeyPress handles every other character; each edits both stores at the same index and then
 * rewrites the box text, which keeps the box length equal to the stored password length. OK closes
 * with DialogResult.OK only when both boxes are non-empty, and callers then read UserName,
 * Password or SecurePassword before disposal, because Dispose destroys the SecureString. Result
 * codes for callers are defined alongside.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Security.Cryptography.X509Certificates;
using System.Xml.Serialization;
using System.Drawing;
using System.Diagnostics;
using System.Net.NetworkInformation;
using System.ServiceModel;
using System.Security.Principal;
using System.Security.Cryptography;
using MISATIX.VELTADOR.Management.Security.Certificates.B2BCertificateService;
using MISATIX.VELTADOR.Management.Security.Certificates.Properties;
using BasicHttpBinding_IB2BCertificateSvcContract = MISATIX.VELTADOR.Management.Security.Certificates.B2BCertificateService.IB2BCertificateSvcContract;

namespace MISATIX.VELTADOR.Management.Security.Certificates

{
    #region Helper Classes

    /// <summary>
    /// Returns results to caller
    /// </summary>
    public enum CertificateManagerResults
    {
        /// <summary>
        /// The numbers are set explicitly, so reordering the members does not change a value that a
        /// caller stored or compared as an int.
        /// </summary>
        GENERIC_SUCCESS = 0,
        FAILED_TO_RENEW_CERTIFICATES = 1,
        USER_NOT_ADMIN = 2,
        USER_CANCELLED = 3,
        USER_NOT_AUTHORIZED = 4,
        COMMUNICATION_ERROR = 5,
        CERTIFICATE_INSTALLATION_ERROR = 6
    }

    /// <summary>
    /// UserNamePasswordForm.
    /// </summary>
    public class UserNamePasswordForm : System.Windows.Forms.Form
    {
        #region Member Variables

        /// <summary>
        /// Internal list of the secured characters recieved from the key presses.
        /// </summary>
        readonly System.Collections.ArrayList charList;

        /// <summary>
        /// Password string that is actually displayed in the textbox.  This is what needs to be secured.
        /// </summary>
        readonly System.Security.SecureString _PasswordString;

        #endregion

        #region Instance Variables

    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.TextBox txtUserNameTextBox;
    /// <summary>
    /// Holds only asterisks; the real characters live in _PasswordString and charList, which stay
    /// the same length as this box's text.
    /// </summary>
    private System.Windows.Forms.RichTextBox txtPasswordRichTextBox;
    private System.Windows.Forms.Button OKButton;
    private System.Windows.Forms.Button CancelButton;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
    /// <summary>
    /// Created in the constructor with its source name set; it is not a designer-created component,
    /// so the components container does not dispose it.
    /// </summary>
    private System.Diagnostics.EventLog AppLog;
    private System.Windows.Forms.ErrorProvider errorProviderUserName;
    private System.Windows.Forms.ErrorProvider errorProviderPassword;
    private System.Windows.Forms.Label lblLoginMessage;
    private System.Windows.Forms.Panel pnlUserNameTextboxBorder;
        #endregion
        /// <summary>
        /// Constructor.
        /// </summary>
        public UserNamePasswordForm()
        {
            this.AppLog = new System.Diagnostics.EventLog();
            this.AppLog.Source = "MISATIX KeyMaster";
            //
            // Required for Windows Form Designer support
            //
            charList = new System.Collections.ArrayList();
            // Must exist before any key event can fire, because every password edit writes to it.
            _PasswordString = new System.Security.SecureString();
            InitializeComponent();
            // Must run after InitializeComponent, because it sets captions on controls that only
            // exist once InitializeComponent has created them.
            InitializeText();
            BringToFront();
        }
        /// <summary>
        /// Takes every caption from the resource strings, so the text follows Resources.Culture or
        /// the current UI culture.
        /// </summary>
        private void InitializeText()
        {
            Text = Properties.Resources.UserNameFormTitle;
            lblLoginMessage.Text = Properties.Resources.UserNameFormMessage;
            label1.Text = Properties.Resources.UserNameLabelText;
            label2.Text = Properties.Resources.PasswordLabelText;
            OKButton.Text = Properties.Resources.OKText;
            CancelButton.Text = Properties.Resources.CancelText;
        }
        #region Event Handlers
        /// <summary>
        /// Validate the characters as they are being sent.
        /// Cancel deleting/backspacing when nothing is selected.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PasswordRichTextBox_KeyDown(object sender, KeyEventArgs e)
        {
	        // Backspace and Delete are handled here because Delete never raises KeyPress, and the
	        // helpers set SuppressKeyPress so Backspace does not reach KeyPress as a character to
	        // insert.
	        if (e.KeyCode == Keys.Back)
	        {
		        HandleBackspace(ref e);
	        }
	        else if (e.KeyCode == Keys.Delete)
	        {
		        HandleDelete(ref e);
	        }
        }
		/// <summary>
		/// Validate the characters as they are being sent.  Replace the PasswordRichTextBox with *'s ,
		/// but save the string in a SecureString.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void PasswordRichTextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            Debug.WriteLine (e.KeyChar.ToString());
            // Marking the press handled stops the RichTextBox from inserting the real character,
            // so only the asterisk rewrite below changes the box.
            e.Handled = true;
            if (char.IsControl(e.KeyChar)) return;
		    int pos = txtPasswordRichTextBox.SelectionStart;
		    // What happens if text is selected?  Replace all selected text with new character?
		    // To do this, toss each character from the text box and the SecureString which were selected
		    // And then insert the new character into the next position.
		    if (txtPasswordRichTextBox.SelectedText != String.Empty)
		    {
			    // Removes at the same index on every pass, because each removal shifts the
			    // following characters left. Example: "abcd" with "bc" selected gives pos 1 and
			    // two removals at index 1, which leaves "ad".
			    for (int i=0;i<txtPasswordRichTextBox.SelectedText.Length;i++)
			    {
				    _PasswordString.RemoveAt(pos);
				    charList.RemoveAt(pos);
			    }
			    // After the selection is removed, a caret at the end appends and any other
			    // position inserts. Continuing the example, pos 1 < 2, so typing 'x' gives "axd".
			    if (pos >= _PasswordString.Length)
			    {
				    _PasswordString.AppendChar(e.KeyChar);
				    charList.Add(e.KeyChar);
			    }
			    else
			    {
				    _PasswordString.InsertAt(pos, e.KeyChar);
				    charList.Insert(pos, e.KeyChar);
			    }
		    }
		    else
		    {
			    if (pos >= _PasswordString.Length)
			    {
				    _PasswordString.AppendChar(e.KeyChar);
				    charList.Add(e.KeyChar);
			    }
			    else
			    {
				    _PasswordString.InsertAt(pos, e.KeyChar);
				    charList.Insert(pos, e.KeyChar);
			    }
		    }

		    // Setting Text moves the caret, so SelectionStart is restored afterwards to one past
		    // the new character.
		    txtPasswordRichTextBox.Text = new String ('*', _PasswordString.Length);
		    // Set the cursor to the next position - add a +1
		    txtPasswordRichTextBox.SelectionStart = pos + 1;
	    }
		#endregion 
		#region Button Event Handlers
		/// <summary>
		/// Handles the Click event of the CancelButton control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
		private void CancelButton_Click(object sender, System.EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

		/// <summary>
		/// Handles the Click event of the OKButton control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void OKButton_Click(object sender, System.EventArgs e)
        {
            // The password box always holds one asterisk per stored character, so checking its
            // text length is the same as checking the stored password length.
            if (txtUserNameTextBox.Text.Length > 0 && txtPasswordRichTextBox.Text.Length > 0)
            {
                DialogResult = DialogResult.OK;
                Close();
            }
            else
            {
                MessageBox.Show(Properties.Resources.UserNameErrorMessage,
                    Properties.Resources.UserNameErrorMessageTitle, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                // Focus goes to the first empty field; the password box gets focus only when the
                // user name is filled in.
                if (txtUserNameTextBox.Text.Length == 0)
                    txtUserNameTextBox.Focus();
                else
                    txtPasswordRichTextBox.Focus();
            }
        }
		#endregion 
		#region Helper Methods
		/// <summary>
		/// Handles the backspace.
		/// </summary>
		/// <param name="e">The <see cref="KeyEventArgs"/> instance containing the event data.</param>
		private void HandleBackspace(ref KeyEventArgs e)
        {
            // Only the single character before the caret is removed, and any selection is not
            // taken into account. Example: length 3 with the caret at 2 removes index 1 and puts
            // the caret at 1.
            int pos = txtPasswordRichTextBox.SelectionStart;
            e.Handled = true;
            e.SuppressKeyPress = true;
            if (_PasswordString.Length == 0) return;
            // A caret at the start has nothing before it, so the key is swallowed and nothing
            // changes.
            if (pos == 0) return;
            if (_PasswordString.Length > 0 && pos > 0)
            {
                _PasswordString.RemoveAt(pos - 1);
                charList.RemoveAt(pos - 1);
            }
            if (_PasswordString.Length > 0)
            {
                txtPasswordRichTextBox.Text = new String('*', _PasswordString.Length);
                txtPasswordRichTextBox.SelectionStart = pos - 1;
            }
            else
            {
                // When the last character is gone, the box is cleared and the caret is reset to 0.
                txtPasswordRichTextBox.Text = string.Empty;
                txtPasswordRichTextBox.SelectionStart = 0;
            }
        }

		/// <summary>
		/// Handles the delete.
		/// </summary>
		/// <param name="e">The <see cref="KeyEventArgs"/> instance containing the event data.</param>
		private void HandleDelete(ref KeyEventArgs e)
        {
            // Removes the character after the caret, which stays where it is. Example: length 3
            // with the caret at 1 removes index 1 and leaves the caret at 1.
            int pos = txtPasswordRichTextBox.SelectionStart;
            e.Handled = true;
            e.SuppressKeyPress = true;
            if (_PasswordString.Length == 0) return;
            // A caret at or past the end has nothing after it to delete.
            if (pos >= _PasswordString.Length) return;
            if (_PasswordString.Length > 0 && pos < _PasswordString.Length)
            {
                _PasswordString.RemoveAt(pos);
                charList.RemoveAt(pos);
            }
            if (_PasswordString.Length > 0)
            {
                txtPasswordRichTextBox.Text = new String('*', _PasswordString.Length);
                txtPasswordRichTextBox.SelectionStart = pos;
            }
            else
            {
                txtPasswordRichTextBox.Text = string.Empty;
                txtPasswordRichTextBox.SelectionStart = 0;
            }
        }
        #endregion
        #region Public Properties
        /// <summary>
        /// Gets the user name.
        /// </summary>
        public string UserName
        {
            // Read straight from the box, so it is available only while the form's controls exist.
            get { return txtUserNameTextBox.Text; }
        }

		/// <summary>
		/// Gets the password.  This will return an empty string if this form has been descruted.
		/// </summary>
		/// <value>The password.</value>
		public string Password
        {
            // Rebuilds a plain string from charList on every call, in the same order as the
            // SecureString.
            get
            {
                System.Text.StringBuilder strBld = new System.Text.StringBuilder();
                foreach (var t in charList)
                {
                    strBld.Append(t.ToString());
                }
                return strBld.ToString();
            }
        }

		/// <summary>
		/// Gets the secure password.  If the form is destructed, the value will be lost forever.
		/// </summary>
		/// <value>The secure password.</value>
		public System.Security.SecureString SecurePassword
        {
            get
            {
                // Returns a new SecureString that the caller owns and must dispose. Copy throws
                // ObjectDisposedException once Dispose has run on this form.
                return _PasswordString.Copy();
            }
        }
		#endregion 
		#region Event Handlers
		/// <summary>
		/// Handles the Leave event of the txtUserNameTextBox control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
		private void UserNameTextBox_Leave(object sender, System.EventArgs e)
        {
            // An empty message clears the error icon, so leaving the box with text removes any
            // earlier warning.
            errorProviderUserName.SetError(txtUserNameTextBox, txtUserNameTextBox.Text.Length == 0 ?
                MISATIX.VELTADOR.Management.Security.Certificates.Properties.Resources.UserNameRequired : "");
        }

		/// <summary>
		/// Handles the Leave event of the txtPasswordRichTextBox control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
		private void PasswordRichTextBox_Leave(object sender, System.EventArgs e)
        {
            // Tests the asterisk text, which has the same length as the stored password.
            errorProviderPassword.SetError(txtPasswordRichTextBox, txtPasswordRichTextBox.Text.Length == 0 ?
                MISATIX.VELTADOR.Management.Security.Certificates.Properties.Resources.PasswordRequired : "");
        }
        #endregion
        /// <summary>
        /// Defers entirely to the base class; closing does not clear or dispose the stored
        /// password.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);
        }
        #region Overridden Methods
		/// <summary>
		/// Required method for Designer support.
		/// </summary>
		private void InitializeComponent()
        {
	        components = new System.ComponentModel.Container();
	        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MISATIX.VELTADOR.Management.Security.Certificates.UserNamePasswordForm));
	        this.label1 = new System.Windows.Forms.Label();
	        this.label2 = new System.Windows.Forms.Label();
	        this.txtUserNameTextBox = new System.Windows.Forms.TextBox();
	        this.txtPasswordRichTextBox = new System.Windows.Forms.RichTextBox();
	        this.OKButton = new System.Windows.Forms.Button();
	        this.CancelButton = new System.Windows.Forms.Button();
	        this.errorProviderUserName = new System.Windows.Forms.ErrorProvider(this.components);
	        this.errorProviderPassword = new System.Windows.Forms.ErrorProvider(this.components);
	        this.lblLoginMessage = new System.Windows.Forms.Label();
	        this.pnlUserNameTextboxBorder = new System.Windows.Forms.Panel();
	        ((System.ComponentModel.ISupportInitialize)(this.errorProviderUserName)).BeginInit();
	        ((System.ComponentModel.ISupportInitialize)(this.errorProviderPassword)).BeginInit();
	        this.pnlUserNameTextboxBorder.SuspendLayout();
	        this.SuspendLayout();
	        // 
	        // label1
	        // 
	        this.label1.Location = new System.Drawing.Point(1, 52);
	        this.label1.Name = "label1";
	        this.label1.Size = new System.Drawing.Size(126, 22);
	        this.label1.TabIndex = 0;
	        this.label1.TextAlign = System.Drawing.ContentAlignment.TopRight;
	        // 
	        // label2
	        // 
	        this.label2.Location = new System.Drawing.Point(1, 94);
	        this.label2.Name = "label2";
	        this.label2.Size = new System.Drawing.Size(126, 21);
	        this.label2.TabIndex = 1;
	        this.label2.TextAlign = System.Drawing.ContentAlignment.TopRight;
	        // 
	        // txtUserNameTextBox
	        // 
	        this.txtUserNameTextBox.Location = new System.Drawing.Point(-2, -2);
	        this.txtUserNameTextBox.MaxLength = 255;
	        this.txtUserNameTextBox.Name = "txtUserNameTextBox";
	        this.txtUserNameTextBox.Size = new System.Drawing.Size(245, 20);
	        this.txtUserNameTextBox.TabIndex = 3;
	        this.txtUserNameTextBox.WordWrap = false;
	        this.txtUserNameTextBox.Leave += new System.EventHandler(this.UserNameTextBox_Leave);
	        // 
	        // txtPasswordRichTextBox
	        // 
	        this.txtPasswordRichTextBox.Location = new System.Drawing.Point(133, 92);
	        this.txtPasswordRichTextBox.Name = "txtPasswordRichTextBox";
	        this.txtPasswordRichTextBox.ShortcutsEnabled = false;
	        this.txtPasswordRichTextBox.Size = new System.Drawing.Size(246, 20);
	        this.txtPasswordRichTextBox.TabIndex = 4;
	        this.txtPasswordRichTextBox.Text = "";
	        this.txtPasswordRichTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.PasswordRichTextBox_KeyDown);
	        this.txtPasswordRichTextBox.Leave += new System.EventHandler(this.PasswordRichTextBox_Leave);
	        this.txtPasswordRichTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.PasswordRichTextBox_KeyPress);
	        // 
	        // OKButton
	        // 
	        this.OKButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
	        this.OKButton.Location = new System.Drawing.Point(184, 121);
	        this.OKButton.Name = "OKButton";
	        this.OKButton.Size = new System.Drawing.Size(75, 33);
	        this.OKButton.TabIndex = 5;
	        this.OKButton.UseVisualStyleBackColor = true;
	        this.OKButton.Click += new System.EventHandler(this.OKButton_Click);
	        // 
	        // CancelButton
	        // 
	        this.CancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
	        this.CancelButton.Location = new System.Drawing.Point(265, 121);
	        this.CancelButton.Name = "CancelButton";
	        this.CancelButton.Size = new System.Drawing.Size(75, 33);
	        this.CancelButton.TabIndex = 6;
	        this.CancelButton.UseVisualStyleBackColor = true;
	        this.CancelButton.Click += new System.EventHandler(this.CancelButton_Click);
	        // 
	        // errorProviderUserName
	        // 
	        this.errorProviderUserName.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
	        this.errorProviderUserName.ContainerControl = this;
	        // 
	        // errorProviderPassword
	        // 
	        this.errorProviderPassword.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
	        this.errorProviderPassword.ContainerControl = this;
	        // 
	        // lblLoginMessage
	        // 
	        this.lblLoginMessage.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
	        this.lblLoginMessage.Location = new System.Drawing.Point(14, 9);
	        this.lblLoginMessage.Name = "lblLoginMessage";
	        this.lblLoginMessage.Size = new System.Drawing.Size(391, 36);
	        this.lblLoginMessage.TabIndex = 7;
	        // 
	        // pnlUserNameTextboxBorder
	        // 
	        this.pnlUserNameTextboxBorder.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
	        this.pnlUserNameTextboxBorder.Controls.Add(this.txtUserNameTextBox);
	        this.pnlUserNameTextboxBorder.Location = new System.Drawing.Point(132, 49);
	        this.pnlUserNameTextboxBorder.Name = "pnlUserNameTextboxBorder";
	        this.pnlUserNameTextboxBorder.Size = new System.Drawing.Size(245, 20);
	        this.pnlUserNameTextboxBorder.TabIndex = 3;
	        // 
	        // UserNamePasswordForm
	        // 
	        this.AcceptButton = this.OKButton;
	        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
	        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
	        this.AutoSize = true;
	        this.BackColor = System.Drawing.SystemColors.Control;
	        this.ClientSize = new System.Drawing.Size(413, 184);
	        this.ControlBox = false;
	        this.Controls.Add(this.pnlUserNameTextboxBorder);
	        this.Controls.Add(this.label2);
	        this.Controls.Add(this.label1);
	        this.Controls.Add(this.lblLoginMessage);
	        this.Controls.Add(this.CancelButton);
	        this.Controls.Add(this.OKButton);
	        this.Controls.Add(this.txtPasswordRichTextBox);
	        this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
	        this.MaximumSize = new System.Drawing.Size(500, 200);
	        this.MinimumSize = new System.Drawing.Size(400, 200);
	        this.Name = "UserNamePasswordForm";
	        this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
	        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
	        ((System.ComponentModel.ISupportInitialize)(this.errorProviderUserName)).EndInit();
	        ((System.ComponentModel.ISupportInitialize)(this.errorProviderPassword)).EndInit();
	        this.pnlUserNameTextboxBorder.ResumeLayout(false);
	        this.pnlUserNameTextboxBorder.PerformLayout();
	        this.ResumeLayout(false);
        }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing && (AppLog != null))
            {
                AppLog.Dispose();
            }
            // The SecureString is disposed whether or not disposing is true, so SecurePassword
            // cannot be read after this.
            _PasswordString.Dispose();
            base.Dispose(disposing);
        }

        #endregion Overridden Methods
    }

    #endregion
}
