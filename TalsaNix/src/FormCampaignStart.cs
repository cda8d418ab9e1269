/*
 * Confirms the start of a campaign on the binding source's current row, with three exits. The test
 * button checks the test address, ends the row edit, saves the campaign data set and returns
 * DialogResult.Yes. The start button returns DialogResult.OK, but only once the typed text matches
 * the random code shown. Cancel returns DialogResult.Cancel. The caller reads the public check box
 * and number fields after the dialog closes.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using C_UsLibPublic;
using TalsaNix.Properties;

namespace TalsaNix
{
	/// <summary>
	/// Confirmation dialog before a campaign run: a test send, or a real start unlocked by typing
	/// the shown code.
	/// </summary>
	public class FormCampaignStart : I_Form
	{
		/// <summary>
		/// Null when the binding source's Current is not a DataRowView. The send-mode handler
		/// checks for that case.
		/// </summary>
		private DataRowView _currentCampaign;

		private BindingSource _bindingSourceCampaign;

		private IContainer components;

		private GroupBox groupBoxTest;

		private TextBox textBoxTestEmail;

		private Label labelRecipient;

		private Button buttonStartTest;

		private Label labelTestMaximum;

		private GroupBox groupBox2;

		private Button buttonStart;

		private Label labelUnlockString;

		private Label labelUnlock;

		private TextBox textBoxUnlock;

		private Label labelUnlock2;

		private Button buttonCancel;

		public CheckBox checkBoxCheckAddresses;

		/// <summary>
		/// The range is 1 to 1,000,000 and the value starts at 1; both are set in
		/// InitializeComponent.
		/// </summary>
		public NumericUpDown numericUpDownTestMaximum;

		private ErrorProvider errorProvider;

		/// <summary>
		/// Only an upper bound of 1,000,000,000 is set in code.
		/// </summary>
		public NumericUpDown numericUpDownBlockSize;

		private Label label1;

		private PictureBox pictureBox1;

		public FormCampaignStart(BindingSource bindingSourceCampaign)
		{
			InitializeComponent();
			I_FormUtils.SetColorLineOnControl(this);
			try
			{
				_bindingSourceCampaign = bindingSourceCampaign;
				_currentCampaign = (bindingSourceCampaign.Current as DataRowView);
				if (_currentCampaign != null)
				{
					try
					{
						// The edit stays open on the current row so the default test address and
						// send mode reach the data set on EndEdit; failures here are swallowed so
						// the dialog still opens.
						_currentCampaign.BeginEdit();
						// Only a DBNull field gets the default, so an address already stored is
						// kept.
						if (_currentCampaign["Camp_TestEmail"] == DBNull.Value)
						{
							_currentCampaign["Camp_TestEmail"] = Program.Options.TestEmailAddress;
						}
					}
					catch
					{
					}
				}
				// OnPropertyChanged writes each keystroke into the row, so the typed address is
				// already in the row when the test button ends the edit.
				textBoxTestEmail.DataBindings.Add("Text", _bindingSourceCampaign, "Camp_TestEmail", formattingEnabled: false, DataSourceUpdateMode.OnPropertyChanged);
				// The unlock code is a random number from RandomNumber(10, 99), shown in the
				// label; the user must type it exactly.
				labelUnlockString.Text = I_Functions.RandomNumber(10, 99).ToString();
				// Runs the setter with an empty string so the start button begins disabled and is
				// not the accept button.
				UnlockString = "";
			}
			catch (Exception ex)
			{
				C_Exception.ShowException(ex);
			}
		}

		/// <summary>
		/// Write-only property. With the code "47", typing "4" disables the button, "47" enables it
		/// and "470" disables it again.
		/// </summary>
		private string UnlockString
		{
			set
			{
				// The start button is enabled only while the typed text equals the shown code
				// exactly, and Enter triggers it only in that state.
				buttonStart.Enabled = (labelUnlockString.Text == value);
				if (buttonStart.Enabled)
				{
					base.AcceptButton = buttonStart;
					I_FormUtils.SetColorLineToButton(buttonStart);
					return;
				}
				base.AcceptButton = null;
				I_FormUtils.SetColorLineToButton(buttonStart, buttonIsAcceptable: false);
			}
		}

		private void buttonStart_Click(object sender, EventArgs e)
		{
		}

		private void textBoxUnlock_TextChanged(object sender, EventArgs e)
		{
			UnlockString = textBoxUnlock.Text;
		}

		private void textBoxTestMaximum_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Accepts digits and control keys such as Backspace; every other key is discarded.
			e.Handled = !char.IsDigit(e.KeyChar) && !char.IsControl(e.KeyChar);
		}

		private void FormCampaignStart_Shown(object sender, EventArgs e)
		{
			// Focusing the unlock box on Shown lets the user type the code straight away.
			textBoxUnlock.Focus();
		}

		private void radioButtonAsynchronous_CheckedChanged(object sender, EventArgs e)
		{
			if (_currentCampaign != null)
			{
				// A checked sender stores "A" and an unchecked one stores "S" in the current row.
				if ((sender as RadioButton).Checked)
				{
					_currentCampaign["Camp_SendMode"] = "A";
				}
				else
				{
					_currentCampaign["Camp_SendMode"] = "S";
				}
			}
		}

		private void buttonStartTest_Click(object sender, EventArgs e)
		{
			// An invalid address leaves DialogResult unset, so the dialog stays open showing the
			// error.
			if (!I_Functions.isEmailAddress(textBoxTestEmail.Text))
			{
				errorProvider.SetError(textBoxTestEmail, Resources.NotValidEmail);
				return;
			}
			// Disposing the provider is how this form clears the error icon.
			errorProvider.Dispose();
			try
			{
				// The row edit is ended and saved before DialogResult.Yes, so the caller's test
				// send reads the stored test address.
				Program.FormMain.bindingSourceCampaign.EndEdit();
				// If EndEdit or Update throws, the exception is shown and DialogResult stays
				// unset, so the dialog stays open.
				Program.FormMain.DataModulCampaign.Update(Program.DataModul.DbConnection, Program.FormMain.c_DataSetCampaign);
				base.DialogResult = DialogResult.Yes;
			}
			catch (Exception ex)
			{
				C_Exception.ShowException(ex);
			}
		}

		private void buttonStart_EnabledChanged(object sender, EventArgs e)
		{
			Button button = sender as Button;
			if (button.Enabled)
			{
				button.ForeColor = Color.White;
				// Enabled shows green; disabled resets the back colour with Color.Empty.
				button.BackColor = Color.FromArgb(0, 152, 25);
			}
			else
			{
				button.ForeColor = Color.White;
				button.BackColor = Color.Empty;
			}
		}

		private void textBoxTestEmail_TextChanged(object sender, EventArgs e)
		{
			// A bound DBNull can show as the text "null", which is cleared so it is not taken as
			// an address.
			if (textBoxTestEmail.Text.ToLower() == "null")
			{
				// Setting Text runs this handler again with empty text, which disables the test
				// button.
				textBoxTestEmail.Text = "";
			}
			// An invalid address only sets the error and leaves Enabled as it was. The click
			// handler therefore checks the address again.
			if (string.IsNullOrEmpty(textBoxTestEmail.Text))
			{
				buttonStartTest.Enabled = false;
				errorProvider.Dispose();
			}
			else if (I_Functions.isEmailAddress(textBoxTestEmail.Text))
			{
				buttonStartTest.Enabled = true;
				errorProvider.Dispose();
			}
			else
			{
				errorProvider.SetError(textBoxTestEmail, Resources.NotValidEmail);
			}
		}

		private void checkBox1_CheckedChanged(object sender, EventArgs e)
		{
		}

		private void numericUpDownInterval_ValueChanged(object sender, EventArgs e)
		{
		}

		private void buttonStart_Click_1(object sender, EventArgs e)
		{
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Pressing Escape goes through CancelButton and returns DialogResult.Cancel. The start
		/// button's DialogResult.OK closes the dialog only while the button is enabled.
		/// </summary>
		private void InitializeComponent()
		{
			components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(FormCampaignStart));
			groupBoxTest = new GroupBox();
			numericUpDownTestMaximum = new NumericUpDown();
			textBoxTestEmail = new TextBox();
			labelRecipient = new Label();
			buttonStartTest = new Button();
			labelTestMaximum = new Label();
			groupBox2 = new GroupBox();
			pictureBox1 = new PictureBox();
			numericUpDownBlockSize = new NumericUpDown();
			label1 = new Label();
			checkBoxCheckAddresses = new CheckBox();
			buttonStart = new Button();
			labelUnlockString = new Label();
			labelUnlock = new Label();
			textBoxUnlock = new TextBox();
			labelUnlock2 = new Label();
			buttonCancel = new Button();
			errorProvider = new ErrorProvider(components);
			groupBoxTest.SuspendLayout();
			((ISupportInitialize)numericUpDownTestMaximum).BeginInit();
			groupBox2.SuspendLayout();
			((ISupportInitialize)pictureBox1).BeginInit();
			((ISupportInitialize)numericUpDownBlockSize).BeginInit();
			((ISupportInitialize)errorProvider).BeginInit();
			SuspendLayout();
			resources.ApplyResources(groupBoxTest, "groupBoxTest");
			groupBoxTest.Controls.Add(numericUpDownTestMaximum);
			groupBoxTest.Controls.Add(textBoxTestEmail);
			groupBoxTest.Controls.Add(labelRecipient);
			groupBoxTest.Controls.Add(buttonStartTest);
			groupBoxTest.Controls.Add(labelTestMaximum);
			groupBoxTest.ForeColor = Color.Black;
			groupBoxTest.Name = "groupBoxTest";
			groupBoxTest.TabStop = false;
			resources.ApplyResources(numericUpDownTestMaximum, "numericUpDownTestMaximum");
			numericUpDownTestMaximum.Maximum = new decimal(new int[4] { 1000000, 0, 0, 0 });
			numericUpDownTestMaximum.Minimum = new decimal(new int[4] { 1, 0, 0, 0 });
			numericUpDownTestMaximum.Name = "numericUpDownTestMaximum";
			numericUpDownTestMaximum.Value = new decimal(new int[4] { 1, 0, 0, 0 });
			resources.ApplyResources(textBoxTestEmail, "textBoxTestEmail");
			textBoxTestEmail.ForeColor = Color.Black;
			textBoxTestEmail.Name = "textBoxTestEmail";
			textBoxTestEmail.TextChanged += new EventHandler(textBoxTestEmail_TextChanged);
			resources.ApplyResources(labelRecipient, "labelRecipient");
			labelRecipient.ForeColor = Color.Black;
			labelRecipient.Name = "labelRecipient";
			resources.ApplyResources(buttonStartTest, "buttonStartTest");
			buttonStartTest.BackColor = Color.DarkGray;
			buttonStartTest.Cursor = Cursors.Hand;
			buttonStartTest.ForeColor = Color.Black;
			buttonStartTest.Image = Resources.Start20;
			buttonStartTest.Name = "buttonStartTest";
			buttonStartTest.UseVisualStyleBackColor = false;
			buttonStartTest.Click += new EventHandler(buttonStartTest_Click);
			resources.ApplyResources(labelTestMaximum, "labelTestMaximum");
			labelTestMaximum.ForeColor = Color.Black;
			labelTestMaximum.Name = "labelTestMaximum";
			resources.ApplyResources(groupBox2, "groupBox2");
			groupBox2.BackColor = Color.FromArgb(252, 252, 252);
			groupBox2.Controls.Add(pictureBox1);
			groupBox2.Controls.Add(numericUpDownBlockSize);
			groupBox2.Controls.Add(label1);
			groupBox2.Controls.Add(checkBoxCheckAddresses);
			groupBox2.Controls.Add(buttonStart);
			groupBox2.Controls.Add(labelUnlockString);
			groupBox2.Controls.Add(labelUnlock);
			groupBox2.Controls.Add(textBoxUnlock);
			groupBox2.Controls.Add(labelUnlock2);
			groupBox2.ForeColor = Color.Black;
			groupBox2.Name = "groupBox2";
			groupBox2.TabStop = false;
			resources.ApplyResources(pictureBox1, "pictureBox1");
			pictureBox1.Name = "pictureBox1";
			pictureBox1.TabStop = false;
			resources.ApplyResources(numericUpDownBlockSize, "numericUpDownBlockSize");
			numericUpDownBlockSize.Maximum = new decimal(new int[4] { 1000000000, 0, 0, 0 });
			numericUpDownBlockSize.Name = "numericUpDownBlockSize";
			resources.ApplyResources(label1, "label1");
			label1.ForeColor = Color.Black;
			label1.Name = "label1";
			resources.ApplyResources(checkBoxCheckAddresses, "checkBoxCheckAddresses");
			checkBoxCheckAddresses.Checked = true;
			checkBoxCheckAddresses.CheckState = CheckState.Checked;
			checkBoxCheckAddresses.ForeColor = Color.Black;
			checkBoxCheckAddresses.Name = "checkBoxCheckAddresses";
			checkBoxCheckAddresses.UseVisualStyleBackColor = true;
			checkBoxCheckAddresses.CheckedChanged += new EventHandler(checkBox1_CheckedChanged);
			resources.ApplyResources(buttonStart, "buttonStart");
			buttonStart.BackColor = Color.DarkGray;
			buttonStart.Cursor = Cursors.Hand;
			buttonStart.DialogResult = DialogResult.OK;
			buttonStart.ForeColor = Color.Black;
			buttonStart.Image = Resources.Start20;
			buttonStart.Name = "buttonStart";
			buttonStart.UseVisualStyleBackColor = false;
			buttonStart.EnabledChanged += new EventHandler(buttonStart_EnabledChanged);
			buttonStart.Click += new EventHandler(buttonStart_Click_1);
			resources.ApplyResources(labelUnlockString, "labelUnlockString");
			labelUnlockString.ForeColor = Color.Red;
			labelUnlockString.Name = "labelUnlockString";
			resources.ApplyResources(labelUnlock, "labelUnlock");
			labelUnlock.ForeColor = Color.Black;
			labelUnlock.Name = "labelUnlock";
			resources.ApplyResources(textBoxUnlock, "textBoxUnlock");
			textBoxUnlock.ForeColor = Color.Red;
			textBoxUnlock.Name = "textBoxUnlock";
			textBoxUnlock.TextChanged += new EventHandler(textBoxUnlock_TextChanged);
			resources.ApplyResources(labelUnlock2, "labelUnlock2");
			labelUnlock2.ForeColor = Color.Black;
			labelUnlock2.Name = "labelUnlock2";
			resources.ApplyResources(buttonCancel, "buttonCancel");
			buttonCancel.BackColor = Color.DarkGray;
			buttonCancel.DialogResult = DialogResult.Cancel;
			buttonCancel.ForeColor = Color.White;
			buttonCancel.Image = Resources.CancelW20;
			buttonCancel.Name = "buttonCancel";
			buttonCancel.UseVisualStyleBackColor = false;
			errorProvider.ContainerControl = this;
			resources.ApplyResources(errorProvider, "errorProvider");
			resources.ApplyResources(this, "$this");
			base.AutoScaleMode = AutoScaleMode.Font;
			base.CancelButton = buttonCancel;
			base.Controls.Add(buttonCancel);
			base.Controls.Add(groupBox2);
			base.Controls.Add(groupBoxTest);
			base.FormBorderStyle = FormBorderStyle.FixedDialog;
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = "FormCampaignStart";
			base.Shown += new EventHandler(FormCampaignStart_Shown);
			groupBoxTest.ResumeLayout(false);
			groupBoxTest.PerformLayout();
			((ISupportInitialize)numericUpDownTestMaximum).EndInit();
			groupBox2.ResumeLayout(false);
			groupBox2.PerformLayout();
			((ISupportInitialize)pictureBox1).EndInit();
			((ISupportInitialize)numericUpDownBlockSize).EndInit();
			((ISupportInitialize)errorProvider).EndInit();
			ResumeLayout(false);
		}
	}
}
