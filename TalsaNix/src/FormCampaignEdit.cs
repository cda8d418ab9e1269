/*
 * Edits one campaign row in place. The four text boxes are bound to the main form's campaign
 * binding source. The filter panel, HTML editor, plain-text check box, schedule picker and
 * attachment list are filled from the row when the form is first shown, and only Save writes them
 * back. Attachments live inside the stored MIME message: loading decodes them into _attachments,
 * and Save rebuilds the message from the HTML and that list. If the form closes without a
 * successful Save, FormClosing rolls back the campaign data set, so Save's caller must set _saved
 * before closing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows.Forms;
using TalsaNix.Properties;

namespace TalsaNix
{
    /// <summary>
    /// Edit dialog for the current campaign of the main form's campaign binding source: name,
    /// sender, subject, address lists, the address filter (Camp_EmailFilter, the filter panel's
    /// XML), the HTML body with its unsubscribe link, the attachments and the schedule time
    /// (Camp_DateSchedule). Saving also stores the message as MIME (Camp_Mime), which the campaign
    /// run sends with its attachments, and the embedded scripts the message uses (Camp_Scripts).
    /// </summary>
    public class FormCampaignEdit : I_Form
    {
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Read once, when the form is first shown; set it before showing to fill subject and body
        /// from the first template.
        /// </summary>
        private bool _defaultCampaign = false;
        /// <summary>
        /// Set only after Save succeeds; FormClosing checks it to decide whether to roll back the
        /// campaign data set.
        /// </summary>
        private bool _saved = false;
        /// <summary>
        /// Holds the attachments in the same order as listBoxAttachment's items. AddAttachment is
        /// the only place that adds to both, and Save hands this list to the MIME builder.
        /// </summary>
        private List<System.Net.Mail.Attachment> _attachments = new List<System.Net.Mail.Attachment>();

        public FormCampaignEdit()
        {
            try
            {
                InitializeComponent();
                // I_FormUtils.ShowCreatedForm, which opens a default campaign, takes the agenda
                // type from the form itself.
                ThisFormTypeName = formTypeIndex.CampaignEdit;
                I_FormUtils.SetColorLineOnControl(this, panelTop);
                I_FormUtils.SetColorLineOnControl(this, panelBottom);

                // These four bindings write each keystroke into the row (OnPropertyChanged), so
                // the row already holds them when Save runs; the other controls are copied by
                // hand.
                textBoxName.DataBindings.Add("Text", Program.FormMain.bindingSourceCampaign, "Camp_Name", false, DataSourceUpdateMode.OnPropertyChanged);
                textBoxFromName.DataBindings.Add("Text", Program.FormMain.bindingSourceCampaign, "Camp_FromName", false, DataSourceUpdateMode.OnPropertyChanged);
                textBoxFromEmail.DataBindings.Add("Text", Program.FormMain.bindingSourceCampaign, "Camp_FromEmail", false, DataSourceUpdateMode.OnPropertyChanged);
                textBoxSubject.DataBindings.Add("Text", Program.FormMain.bindingSourceCampaign, "Camp_Subject", false, DataSourceUpdateMode.OnPropertyChanged);

                listBoxSubscriberList.DisplayMember = "SubsL_Name";
                listBoxSubscriberList.DataSource = Program.FormMain.bindingSourceCampaignSubscriberList;
                // After the DataSource: Mono selects the current item when the list is bound.
                listBoxSubscriberList.SelectionMode = SelectionMode.None;

                // The filter works on the subscriber fields, offered without their "Subs_" prefix.
                Dictionary<string, string> fields = new Dictionary<string, string>();
                // Built from a fresh subscriber table's columns. Only names starting with Subs_
                // (case-insensitive) are offered, without the ID and GUID columns. Example:
                // Subs_Email becomes the item Email, mapped to Subs_Email, since Substring(5)
                // drops the five-character prefix.
                foreach (DataColumn column in C_DataModulSubscriber.CreateSubscriberDataTable(false).Columns)
                {
                    string name = column.ColumnName;
                    if (name.StartsWith("Subs_", StringComparison.OrdinalIgnoreCase) && name != "Subs_ID" && name != "Subs_GUIN" && name != "Subs_GUID" && name != "Subs_Import_GUID")
                    {
                        fields.Add(name.Substring(5), name);
                    }
                }
                c_FilterPanelEmail.AddFieldItems(fields);
                // Firebird gets ANSI SQL from the filter panel; every other database type gets
                // T-SQL.
                if (C_Data.DatabaseType == C_DataModul.DatabaseTypeEnum.Firebird)
                {
                    c_FilterPanelEmail.SqlMode = UsFilterLib.C_FilterBoxRow.TSqlMode.Ansi;
                }
                else
                {
                    c_FilterPanelEmail.SqlMode = UsFilterLib.C_FilterBoxRow.TSqlMode.T_SQL;
                }
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
        }

        /// <summary>
        /// Set for a new campaign that starts with the content of the first stored template.
        /// </summary>
        public bool DefaultCampaign
        {
            get { return _defaultCampaign; }
            set { _defaultCampaign = value; }
        }

        /// <summary>
        /// Null when the binding source has no current row or the row is not a DataRowView; the
        /// show handler then leaves the unbound controls empty.
        /// </summary>
        private DataRowView CurrentCampaign
        {
            get { return Program.FormMain.bindingSourceCampaign.Current as DataRowView; }
        }

        /// <summary>
        /// Runs once when the form is first shown, after the bindings exist. It may first fill the
        /// row from a template, then copies the unbound columns into their controls; Save writes
        /// each of them back.
        /// </summary>
        private void FormCampaignEdit_ShowFormFirst_IForm(I_Form form)
        {
            try
            {
                DataRowView campaign = CurrentCampaign;
                if (campaign == null)
                    return;

                // The template values go into the row before it is read below, so the HTML editor
                // shows the template body.
                if (DefaultCampaign)
                {
                    LoadDefaultContent(campaign);
                    textBoxSubject.DataBindings[0].ReadValue(); // Mono's binding misses a value set on the row
                }

                // DBNull and 0 both mean unchecked; any other number checks the box.
                checkBoxPlainTextOnly.Checked = campaign["Camp_PlainTextOnly"] != DBNull.Value && Convert.ToInt32(campaign["Camp_PlainTextOnly"]) != 0;

                string filter = C_Functions.GetFieldValueString(campaign, "Camp_EmailFilter");
                // A null or empty filter leaves the panel as the constructor built it.
                if (!string.IsNullOrEmpty(filter))
                {
                    c_FilterPanelEmail.XmlString = filter;
                }

                htmlEditor.TextHtml = C_Functions.GetFieldValueString(campaign, "Camp_BodyHtml");

                // A null schedule leaves the picker's date unchanged but unchecks it. Save turns
                // an unchecked picker back into DBNull, so the null survives a round trip.
                if (campaign["Camp_DateSchedule"] != DBNull.Value)
                {
                    dateTimePickerSchedule.Value = Convert.ToDateTime(campaign["Camp_DateSchedule"]);
                }
                dateTimePickerSchedule.Checked = campaign["Camp_DateSchedule"] != DBNull.Value;

                // The attachments are kept in the stored message only.
                if (campaign["Camp_Mime"] != DBNull.Value)
                {
                    // Each attachment part is decoded from its transfer encoding into memory and
                    // re-added with its file name and MIME type, so Save puts it into the rebuilt
                    // message again.
                    foreach (MimeKit.MimePart part in MimeKit.MimeMessage.Load(new MemoryStream((byte[])campaign["Camp_Mime"])).Attachments)
                    {
                        MemoryStream content = new MemoryStream();
                        part.Content.DecodeTo(content);
                        // Rewound so the attachment reads the decoded bytes from the start.
                        content.Position = 0;
                        AddAttachment(new System.Net.Mail.Attachment(content, part.FileName, part.ContentType.MimeType));
                    }
                }
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
            // Outside the try, so focus moves to the name even after an error.
            textBoxName.Focus();
        }

        /// <summary>
        /// Takes subject and HTML body from the first template of Table_Template, if there is one.
        /// </summary>
        private void LoadDefaultContent(DataRowView campaign)
        {
            DataTable tableTemplate = new C_DataModulTemplates(Program.DataModul).Fill(new DataTable("Table_Template"));
            // A null Eml_Content in the first row is handled like an empty table.
            if (tableTemplate.Rows.Count == 0 || tableTemplate.Rows[0]["Eml_Content"] == DBNull.Value)
                return;

            using (MemoryStream stream = new MemoryStream((byte[])tableTemplate.Rows[0]["Eml_Content"]))
            {
                MimeKit.MimeMessage template = MimeKit.MimeMessage.Load(stream);
                campaign["Camp_Subject"] = template.Subject;
                campaign["Camp_BodyHtml"] = template.HtmlBody;
            }
        }

        private void buttonSubscriberList_Click(object sender, EventArgs e)
        {
            I_FormUtils.ShowForm(formTypeIndex.AddressList, formOpenState.Selecion, this);
        }

        private void buttonPreview_Click(object sender, EventArgs e)
        {
            I_FormUtils.ShowForm(formTypeIndex.CampaignAdrPrev, formOpenState.Browse, this);
        }

        private void AddAttachment(System.Net.Mail.Attachment attachment)
        {
            // List and list box grow together, so index i refers to the same attachment in both.
            _attachments.Add(attachment);
            listBoxAttachment.Items.Add(attachment.Name);
        }

        private void buttonAttach_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    // The attachment is built from the chosen file path and takes its name from
                    // the file.
                    AddAttachment(new System.Net.Mail.Attachment(dialog.FileName));
                }
            }
        }

        private void buttonUnsubscribe_Click(object sender, EventArgs e)
        {
            using (FormUnsubscribe form = new FormUnsubscribe())
            {
                if (form.ShowDialog(this) == DialogResult.OK)
                {
                    // The link goes before the last closing body tag, matched case-insensitively.
                    // Example: for <body>Hi</body> the tag is at index 8, giving <body>Hi, then
                    // the link, then </body>. HTML without the tag gets the link appended at the
                    // end.
                    string link = form.BuildUnsubscribeLink();
                    string html = htmlEditor.TextHtml;
                    int end = html.LastIndexOf("</body>", StringComparison.OrdinalIgnoreCase);
                    htmlEditor.TextHtml = end < 0 ? html + link : html.Insert(end, link);
                }
            }
        }

        /// <summary>
        /// Returns false, after showing a message, when the name is blank after trimming or any
        /// step throws; the caller closes the form only on true.
        /// </summary>
        private bool Save()
        {
            try
            {
                if (string.IsNullOrEmpty(textBoxName.Text.Trim()))
                {
                    I_MessageBox.Show(Resources.CampaignNameIsEmpty, "", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return false;
                }

                DataRowView campaign = CurrentCampaign;
                string html = htmlEditor.TextHtml;

                // The HTML is stored both as text and inside the MIME message built from it and
                // the current attachments.
                campaign["Camp_BodyHtml"] = html;
                SoldeDex.C_MimeFromHtml mimeFromHtml = new SoldeDex.C_MimeFromHtml();
                mimeFromHtml.Attachments = _attachments;
                campaign["Camp_Mime"] = mimeFromHtml.MimeFromHtml(html, new SortedList<string, string>());
                // An unchecked picker stores DBNull, matching how the show handler reads the
                // column.
                campaign["Camp_DateSchedule"] = dateTimePickerSchedule.Checked ? (object)dateTimePickerSchedule.Value : DBNull.Value;
                campaign["Camp_EmailFilter"] = c_FilterPanelEmail.XmlString;
                campaign["Camp_PlainTextOnly"] = checkBoxPlainTextOnly.Checked ? 1 : 0;
                // Camp_Scripts lists the embedded scripts found in the subject text and in the
                // HTML.
                campaign["Camp_Scripts"] = I_EmbeddedScripts.SaveListOfEmbeddedScriptsToString(
                    I_EmbeddedScripts.GetListOfEmbeddedScriptsInEmail(textBoxSubject.Text, null, html));
                campaign["Camp_DateModified"] = DateTime.Now;

                // EndEdit commits the pending row edits before Update writes the whole campaign
                // data set.
                Program.FormMain.bindingSourceCampaign.EndEdit();
                Program.FormMain.bindingSourceCampaignSubscriberList.EndEdit();
                Program.FormMain.DataModulCampaign.Update(Program.DataModul.DbConnection, Program.FormMain.c_DataSetCampaign);
                return true;
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
                return false;
            }
        }

        private void buttonSave_Click(object sender, EventArgs e)
        {
            // A user without campaign edit rights gets the restriction dialog, and nothing is
            // saved.
            if (!Program.Options.UserRights.CampaignEditEnabled)
            {
                FormUserRestriction.ShowFormDialog();
                return;
            }
            if (Save())
            {
                // Must be set before CloseForm, because FormClosing rolls back the data set
                // whenever it is false.
                _saved = true;
                this.DialogResult = DialogResult.OK;
                I_FormUtils.CloseForm(this);
            }
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            // Closing without saving lets FormClosing discard the edits.
            this.DialogResult = DialogResult.Cancel;
            I_FormUtils.CloseForm(this);
        }

        private void FormCampaignEdit_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Unsaved changes, a new campaign included, are dropped with its list binds before the
            // campaign form reloads.
            if (!_saved)
            {
                try
                {
                    // CancelEdit drops the uncommitted edit of the current row, then RejectChanges
                    // undoes every pending change in the whole campaign data set. Any exception is
                    // ignored, so the form still closes.
                    Program.FormMain.bindingSourceCampaign.CancelEdit();
                    Program.FormMain.c_DataSetCampaign.RejectChanges();
                }
                catch
                {
                }
            }
        }

        private void FormCampaignEdit_KeyDown(object sender, KeyEventArgs e)
        {
            // Escape closes without saving, so FormClosing rolls back the edits.
            if (e.KeyCode == Keys.Escape)
                I_FormUtils.CloseForm(this);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout: a top panel with fields, lists and buttons, a bottom panel with Save
        /// and Cancel, and the HTML editor filling the rest. The editor is added first so the
        /// docked panels claim their space before Fill. The first-show, closing and key handlers
        /// are also wired here.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelTop = new System.Windows.Forms.Panel();
            this.labelName = new System.Windows.Forms.Label();
            this.textBoxName = new System.Windows.Forms.TextBox();
            this.labelFromName = new System.Windows.Forms.Label();
            this.textBoxFromName = new System.Windows.Forms.TextBox();
            this.labelFromEmail = new System.Windows.Forms.Label();
            this.textBoxFromEmail = new System.Windows.Forms.TextBox();
            this.labelSubject = new System.Windows.Forms.Label();
            this.textBoxSubject = new System.Windows.Forms.TextBox();
            this.checkBoxPlainTextOnly = new System.Windows.Forms.CheckBox();
            this.labelSubscriberList = new System.Windows.Forms.Label();
            this.listBoxSubscriberList = new System.Windows.Forms.ListBox();
            this.buttonSubscriberList = new System.Windows.Forms.Button();
            this.buttonPreview = new System.Windows.Forms.Button();
            this.buttonUnsubscribe = new System.Windows.Forms.Button();
            this.labelSchedule = new System.Windows.Forms.Label();
            this.dateTimePickerSchedule = new System.Windows.Forms.DateTimePicker();
            this.labelAttachment = new System.Windows.Forms.Label();
            this.listBoxAttachment = new System.Windows.Forms.ListBox();
            this.buttonAttach = new System.Windows.Forms.Button();
            this.labelFilter = new System.Windows.Forms.Label();
            this.panelFilter = new System.Windows.Forms.Panel();
            this.c_FilterPanelEmail = new UsFilterLib.C_FilterPanel();
            this.htmlEditor = new HtmlEditorClassLibrary.C_HtmlEditor();
            this.panelBottom = new System.Windows.Forms.Panel();
            this.buttonSave = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.panelTop.SuspendLayout();
            this.panelFilter.SuspendLayout();
            this.panelBottom.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelName
            // 
            this.labelName.AutoSize = true;
            this.labelName.ForeColor = System.Drawing.Color.Black;
            this.labelName.Location = new System.Drawing.Point(10, 13);
            this.labelName.Name = "labelName";
            this.labelName.Text = "Campaign:";
            // 
            // textBoxName
            // 
            this.textBoxName.Location = new System.Drawing.Point(110, 10);
            this.textBoxName.MaxLength = 250;
            this.textBoxName.Name = "textBoxName";
            this.textBoxName.Size = new System.Drawing.Size(330, 20);
            // 
            // labelFromName
            // 
            this.labelFromName.AutoSize = true;
            this.labelFromName.ForeColor = System.Drawing.Color.Black;
            this.labelFromName.Location = new System.Drawing.Point(10, 39);
            this.labelFromName.Name = "labelFromName";
            this.labelFromName.Text = "From name:";
            // 
            // textBoxFromName
            // 
            this.textBoxFromName.Location = new System.Drawing.Point(110, 36);
            this.textBoxFromName.MaxLength = 254;
            this.textBoxFromName.Name = "textBoxFromName";
            this.textBoxFromName.Size = new System.Drawing.Size(330, 20);
            // 
            // labelFromEmail
            // 
            this.labelFromEmail.AutoSize = true;
            this.labelFromEmail.ForeColor = System.Drawing.Color.Black;
            this.labelFromEmail.Location = new System.Drawing.Point(10, 65);
            this.labelFromEmail.Name = "labelFromEmail";
            this.labelFromEmail.Text = "From email:";
            // 
            // textBoxFromEmail
            // 
            this.textBoxFromEmail.Location = new System.Drawing.Point(110, 62);
            this.textBoxFromEmail.MaxLength = 254;
            this.textBoxFromEmail.Name = "textBoxFromEmail";
            this.textBoxFromEmail.Size = new System.Drawing.Size(330, 20);
            // 
            // labelSubject
            // 
            this.labelSubject.AutoSize = true;
            this.labelSubject.ForeColor = System.Drawing.Color.Black;
            this.labelSubject.Location = new System.Drawing.Point(10, 91);
            this.labelSubject.Name = "labelSubject";
            this.labelSubject.Text = "Subject:";
            // 
            // textBoxSubject
            // 
            this.textBoxSubject.Location = new System.Drawing.Point(110, 88);
            this.textBoxSubject.MaxLength = 998;
            this.textBoxSubject.Name = "textBoxSubject";
            this.textBoxSubject.Size = new System.Drawing.Size(330, 20);
            // 
            // checkBoxPlainTextOnly
            // 
            this.checkBoxPlainTextOnly.AutoSize = true;
            this.checkBoxPlainTextOnly.ForeColor = System.Drawing.Color.Black;
            this.checkBoxPlainTextOnly.Location = new System.Drawing.Point(110, 114);
            this.checkBoxPlainTextOnly.Name = "checkBoxPlainTextOnly";
            this.checkBoxPlainTextOnly.Text = "Send as plain text only";
            // 
            // labelSubscriberList
            // 
            this.labelSubscriberList.AutoSize = true;
            this.labelSubscriberList.ForeColor = System.Drawing.Color.Black;
            this.labelSubscriberList.Location = new System.Drawing.Point(460, 13);
            this.labelSubscriberList.Name = "labelSubscriberList";
            this.labelSubscriberList.Text = "Address lists:";
            // 
            // listBoxSubscriberList
            // 
            this.listBoxSubscriberList.Location = new System.Drawing.Point(550, 10);
            this.listBoxSubscriberList.Name = "listBoxSubscriberList";
            this.listBoxSubscriberList.Size = new System.Drawing.Size(220, 95);
            // 
            // buttonSubscriberList
            // 
            this.buttonSubscriberList.ForeColor = System.Drawing.Color.White;
            this.buttonSubscriberList.Image = global::TalsaNix.Properties.Resources.PencilW20;
            this.buttonSubscriberList.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonSubscriberList.Location = new System.Drawing.Point(780, 10);
            this.buttonSubscriberList.Name = "buttonSubscriberList";
            this.buttonSubscriberList.Size = new System.Drawing.Size(110, 30);
            this.buttonSubscriberList.Text = "Select";
            this.buttonSubscriberList.UseVisualStyleBackColor = false;
            this.buttonSubscriberList.Click += new System.EventHandler(this.buttonSubscriberList_Click);
            // 
            // buttonPreview
            // 
            this.buttonPreview.ForeColor = System.Drawing.Color.White;
            this.buttonPreview.Image = global::TalsaNix.Properties.Resources.SubscriberW26;
            this.buttonPreview.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonPreview.Location = new System.Drawing.Point(780, 46);
            this.buttonPreview.Name = "buttonPreview";
            this.buttonPreview.Size = new System.Drawing.Size(110, 30);
            this.buttonPreview.Text = "Recipients";
            this.buttonPreview.UseVisualStyleBackColor = false;
            this.buttonPreview.Click += new System.EventHandler(this.buttonPreview_Click);
            // 
            // buttonUnsubscribe
            // 
            this.buttonUnsubscribe.ForeColor = System.Drawing.Color.White;
            this.buttonUnsubscribe.Image = global::TalsaNix.Properties.Resources.PencilW20;
            this.buttonUnsubscribe.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonUnsubscribe.Location = new System.Drawing.Point(780, 82);
            this.buttonUnsubscribe.Name = "buttonUnsubscribe";
            this.buttonUnsubscribe.Size = new System.Drawing.Size(110, 30);
            this.buttonUnsubscribe.Text = "Unsubscribe";
            this.buttonUnsubscribe.UseVisualStyleBackColor = false;
            this.buttonUnsubscribe.Click += new System.EventHandler(this.buttonUnsubscribe_Click);
            // 
            // labelSchedule
            // 
            this.labelSchedule.AutoSize = true;
            this.labelSchedule.ForeColor = System.Drawing.Color.Black;
            this.labelSchedule.Location = new System.Drawing.Point(460, 117);
            this.labelSchedule.Name = "labelSchedule";
            this.labelSchedule.Text = "Send at:";
            // 
            // dateTimePickerSchedule
            // 
            this.dateTimePickerSchedule.CustomFormat = "yyyy-MM-dd HH:mm";
            this.dateTimePickerSchedule.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dateTimePickerSchedule.Location = new System.Drawing.Point(550, 114);
            this.dateTimePickerSchedule.Name = "dateTimePickerSchedule";
            this.dateTimePickerSchedule.ShowCheckBox = true;
            this.dateTimePickerSchedule.Size = new System.Drawing.Size(220, 20);
            // 
            // labelAttachment
            // 
            this.labelAttachment.AutoSize = true;
            this.labelAttachment.ForeColor = System.Drawing.Color.Black;
            this.labelAttachment.Location = new System.Drawing.Point(10, 221);
            this.labelAttachment.Name = "labelAttachment";
            this.labelAttachment.Text = "Attachments:";
            // 
            // listBoxAttachment
            // 
            this.listBoxAttachment.Location = new System.Drawing.Point(110, 218);
            this.listBoxAttachment.Name = "listBoxAttachment";
            this.listBoxAttachment.Size = new System.Drawing.Size(660, 43);
            // 
            // buttonAttach
            // 
            this.buttonAttach.ForeColor = System.Drawing.Color.White;
            this.buttonAttach.Image = global::TalsaNix.Properties.Resources.NewDocumentW20;
            this.buttonAttach.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonAttach.Location = new System.Drawing.Point(780, 218);
            this.buttonAttach.Name = "buttonAttach";
            this.buttonAttach.Size = new System.Drawing.Size(110, 30);
            this.buttonAttach.Text = "Attach";
            this.buttonAttach.UseVisualStyleBackColor = false;
            this.buttonAttach.Click += new System.EventHandler(this.buttonAttach_Click);
            // 
            // labelFilter
            // 
            this.labelFilter.AutoSize = true;
            this.labelFilter.ForeColor = System.Drawing.Color.Black;
            this.labelFilter.Location = new System.Drawing.Point(10, 143);
            this.labelFilter.Name = "labelFilter";
            this.labelFilter.Text = "Send only to:";
            // 
            // c_FilterPanelEmail
            // 
            this.c_FilterPanelEmail.Dock = System.Windows.Forms.DockStyle.Top;
            this.c_FilterPanelEmail.EmptyConditionName = TalsaNix.Properties.Resources.GenderUndefined;
            this.c_FilterPanelEmail.FieldNamePrefix = "";
            this.c_FilterPanelEmail.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.c_FilterPanelEmail.ImageMinus = global::TalsaNix.Properties.Resources.MinusB16;
            this.c_FilterPanelEmail.ImagePlus = global::TalsaNix.Properties.Resources.PlusB16;
            this.c_FilterPanelEmail.Name = "c_FilterPanelEmail";
            // 
            // panelFilter
            // 
            this.panelFilter.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelFilter.AutoScroll = true;
            this.panelFilter.Controls.Add(this.c_FilterPanelEmail);
            this.panelFilter.Location = new System.Drawing.Point(110, 140);
            this.panelFilter.Name = "panelFilter";
            this.panelFilter.Size = new System.Drawing.Size(780, 70);
            // 
            // panelTop
            // 
            this.panelTop.Controls.Add(this.labelName);
            this.panelTop.Controls.Add(this.textBoxName);
            this.panelTop.Controls.Add(this.labelFromName);
            this.panelTop.Controls.Add(this.textBoxFromName);
            this.panelTop.Controls.Add(this.labelFromEmail);
            this.panelTop.Controls.Add(this.textBoxFromEmail);
            this.panelTop.Controls.Add(this.labelSubject);
            this.panelTop.Controls.Add(this.textBoxSubject);
            this.panelTop.Controls.Add(this.checkBoxPlainTextOnly);
            this.panelTop.Controls.Add(this.labelSubscriberList);
            this.panelTop.Controls.Add(this.listBoxSubscriberList);
            this.panelTop.Controls.Add(this.buttonSubscriberList);
            this.panelTop.Controls.Add(this.buttonPreview);
            this.panelTop.Controls.Add(this.labelFilter);
            this.panelTop.Controls.Add(this.panelFilter);
            this.panelTop.Controls.Add(this.buttonUnsubscribe);
            this.panelTop.Controls.Add(this.labelSchedule);
            this.panelTop.Controls.Add(this.dateTimePickerSchedule);
            this.panelTop.Controls.Add(this.labelAttachment);
            this.panelTop.Controls.Add(this.listBoxAttachment);
            this.panelTop.Controls.Add(this.buttonAttach);
            this.panelTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelTop.Name = "panelTop";
            this.panelTop.Size = new System.Drawing.Size(900, 270);
            // 
            // htmlEditor
            // 
            this.htmlEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this.htmlEditor.Name = "htmlEditor";
            // 
            // buttonSave
            // 
            this.buttonSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonSave.ForeColor = System.Drawing.Color.Black;
            this.buttonSave.Image = global::TalsaNix.Properties.Resources.OKW20;
            this.buttonSave.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonSave.Location = new System.Drawing.Point(670, 6);
            this.buttonSave.Name = "buttonSave";
            this.buttonSave.Size = new System.Drawing.Size(105, 30);
            this.buttonSave.Text = "Save";
            this.buttonSave.UseVisualStyleBackColor = false;
            this.buttonSave.Click += new System.EventHandler(this.buttonSave_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.ForeColor = System.Drawing.Color.Black;
            this.buttonCancel.Image = global::TalsaNix.Properties.Resources.CancelW20;
            this.buttonCancel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonCancel.Location = new System.Drawing.Point(785, 6);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(105, 30);
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // panelBottom
            // 
            this.panelBottom.Controls.Add(this.buttonSave);
            this.panelBottom.Controls.Add(this.buttonCancel);
            this.panelBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelBottom.Name = "panelBottom";
            this.panelBottom.Size = new System.Drawing.Size(900, 42);
            // 
            // FormCampaignEdit
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.ClientSize = new System.Drawing.Size(900, 600);
            this.Controls.Add(this.htmlEditor);
            this.Controls.Add(this.panelBottom);
            this.Controls.Add(this.panelTop);
            this.Name = "FormCampaignEdit";
            this.Text = "Campaign";
            this.ShowFormFirst_IForm += new TalsaNix.I_Form.ShowFormFirstFormHandler(this.FormCampaignEdit_ShowFormFirst_IForm);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormCampaignEdit_FormClosing);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormCampaignEdit_KeyDown);
            this.panelTop.ResumeLayout(false);
            this.panelTop.PerformLayout();
            this.panelFilter.ResumeLayout(false);
            this.panelBottom.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private Panel panelTop;
        private Label labelName;
        private TextBox textBoxName;
        private Label labelFromName;
        private TextBox textBoxFromName;
        private Label labelFromEmail;
        private TextBox textBoxFromEmail;
        private Label labelSubject;
        private TextBox textBoxSubject;
        private CheckBox checkBoxPlainTextOnly;
        private Label labelSubscriberList;
        private ListBox listBoxSubscriberList;
        private Button buttonSubscriberList;
        private Button buttonPreview;
        private Button buttonUnsubscribe;
        private Label labelSchedule;
        private DateTimePicker dateTimePickerSchedule;
        private Label labelAttachment;
        private ListBox listBoxAttachment;
        private Button buttonAttach;
        private Label labelFilter;
        private Panel panelFilter;
        public UsFilterLib.C_FilterPanel c_FilterPanelEmail;
        private HtmlEditorClassLibrary.C_HtmlEditor htmlEditor;
        private Panel panelBottom;
        private Button buttonSave;
        private Button buttonCancel;
    }
}
