/*
 * Shows the progress of a running campaign while the owner does the sending and writes counts into
 * the public labels and progress bar. The form needs an owner and centres itself on it when it
 * loads. Pressing cancel sets the Cancel flag, raises OnCancelClick and then hides the form. The
 * owner can poll Cancel or handle the event to stop the send.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TalsaNix.Properties;

namespace TalsaNix
{
	/// <summary>
	/// Progress dialog for a running campaign; the owner updates the public labels and progress
	/// bar, and reads Cancel or handles OnCancelClick to stop the send.
	/// </summary>
	public class FormCampaignRunning : I_Form
	{
		public event EventHandler OnCancelClick;

		/// <summary>
		/// Backing field for Cancel. Only the cancel button sets it to true in this form.
		/// </summary>
		private bool _cancel;

		private IContainer components;

		public ProgressBar progressBar;

		private Label label2;

		private Label label3;

		private Label label4;

		public Label labelMessagesCount;

		public Label labelSentCount;

		public Label labelErrorCount;

		public Button buttonCancel;

		public Label labelDuplicated;

		private Label label6;

		public Label labelTitle;

		public bool Cancel
		{
			get
			{
				return _cancel;
			}
			set
			{
				_cancel = value;
			}
		}

		public FormCampaignRunning()
		{
			InitializeComponent();
			// Styles the cancel button as not acceptable.
			I_FormUtils.SetColorLineToButton(buttonCancel, buttonIsAcceptable: false);
		}

		private void FormCampaignRunning_Load(object sender, EventArgs e)
		{
			// Manual placement is needed so the computed Location below takes effect. For example,
			// an owner at (100,100) sized 800x600 and a form sized 400x200 give (100+400-200,
			// 100+300-100) = (300,300).
			base.StartPosition = FormStartPosition.Manual;
			// Centres on the owner by hand, so the form must be shown with an owner set or Owner
			// is null here.
			base.Location = new Point(base.Owner.Location.X + (base.Owner.Size.Width / 2 - base.Size.Width / 2), base.Owner.Location.Y + (base.Owner.Size.Height / 2 - base.Size.Height / 2));
		}

		private void buttonCancel_Click(object sender, EventArgs e)
		{
			// Cancel is set before the event is raised so handlers already see it as true.
			Cancel = true;
			// The null check lets cancel work when nothing has subscribed.
			if (this.OnCancelClick != null)
			{
				this.OnCancelClick(sender, e);
			}
			// The dialog is only hidden, not closed or disposed, so the owner still has to close
			// it.
			Visible = false;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(FormCampaignRunning));
			progressBar = new ProgressBar();
			labelTitle = new Label();
			label2 = new Label();
			label3 = new Label();
			label4 = new Label();
			labelMessagesCount = new Label();
			labelSentCount = new Label();
			labelErrorCount = new Label();
			buttonCancel = new Button();
			labelDuplicated = new Label();
			label6 = new Label();
			SuspendLayout();
			resources.ApplyResources(progressBar, "progressBar");
			progressBar.Name = "progressBar";
			resources.ApplyResources(labelTitle, "labelTitle");
			labelTitle.ForeColor = Color.Black;
			labelTitle.Name = "labelTitle";
			label2.ForeColor = Color.Black;
			resources.ApplyResources(label2, "label2");
			label2.Name = "label2";
			label3.ForeColor = Color.Black;
			resources.ApplyResources(label3, "label3");
			label3.Name = "label3";
			label4.ForeColor = Color.Black;
			resources.ApplyResources(label4, "label4");
			label4.Name = "label4";
			resources.ApplyResources(labelMessagesCount, "labelMessagesCount");
			labelMessagesCount.ForeColor = Color.Black;
			labelMessagesCount.Name = "labelMessagesCount";
			resources.ApplyResources(labelSentCount, "labelSentCount");
			labelSentCount.ForeColor = Color.Black;
			labelSentCount.Name = "labelSentCount";
			resources.ApplyResources(labelErrorCount, "labelErrorCount");
			labelErrorCount.ForeColor = Color.Black;
			labelErrorCount.Name = "labelErrorCount";
			resources.ApplyResources(buttonCancel, "buttonCancel");
			buttonCancel.BackColor = Color.DarkGray;
			buttonCancel.Cursor = Cursors.Hand;
			buttonCancel.DialogResult = DialogResult.Cancel;
			buttonCancel.ForeColor = Color.White;
			buttonCancel.Image = Resources.CancelW20;
			buttonCancel.Name = "buttonCancel";
			buttonCancel.UseVisualStyleBackColor = false;
			buttonCancel.Click += new EventHandler(buttonCancel_Click);
			resources.ApplyResources(labelDuplicated, "labelDuplicated");
			labelDuplicated.ForeColor = Color.Black;
			labelDuplicated.Name = "labelDuplicated";
			label6.ForeColor = Color.Black;
			resources.ApplyResources(label6, "label6");
			label6.Name = "label6";
			resources.ApplyResources(this, "$this");
			base.AutoScaleMode = AutoScaleMode.Font;
			base.Controls.Add(labelDuplicated);
			base.Controls.Add(label6);
			base.Controls.Add(buttonCancel);
			base.Controls.Add(labelErrorCount);
			base.Controls.Add(labelSentCount);
			base.Controls.Add(labelMessagesCount);
			base.Controls.Add(label4);
			base.Controls.Add(label3);
			base.Controls.Add(label2);
			base.Controls.Add(labelTitle);
			base.Controls.Add(progressBar);
			Cursor = Cursors.WaitCursor;
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = "FormCampaignRunning";
			base.Load += new EventHandler(FormCampaignRunning_Load);
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
