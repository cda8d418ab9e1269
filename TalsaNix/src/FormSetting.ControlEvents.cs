/*
 * Handles the Settings window's control events: opening child forms, toggling a hidden group box
 * with a key sequence, filling SMTP fields from autoconfiguration of the login address, sending a
 * test message, editing the List-Unsubscribe header, managing named SMTP profiles and asking to
 * save account edits on close. Several handlers share form fields: _lastKey for the key sequence,
 * _smtpUserName captured on entering the login box and compared on leaving it, _currentSmtpName
 * set by profile selection and read by profile deletion, _enableChanges gating _restartIsRequired,
 * and _dataModulAutoImport, whose connection Dispose closes.
 */
namespace TalsaNix
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Diagnostics;
    using System.IO.Compression;
    using System.Management;
    using System.Net.Mail;
    using System.ServiceModel;
    using System.ServiceModel.Configuration;
    using System.Windows.Forms;
    using C_EmailEditor;
    using EasyEmailClassLibrary;
    using modDBLocal;
    using MailKit.Security;
    using MailKit.Net.Smtp;
    using C_UsLibPublic;
    using SoldeDex;
    using MailKit;

    public partial class FormSetting : I_Form
    {
        /// <summary>
        /// Focusing the clicked button first makes the previously focused control raise Leave,
        /// which for the login box can run autoconfiguration, before the script settings form
        /// opens. Application.DoEvents then processes the queued messages so that work finishes
        /// first.
        /// </summary>
        private void buttonAdvancedSettings_Click(object sender, EventArgs e)
        {
            var button = sender as Button;
            if (button != null)
            {
                button.Focus();
                Application.DoEvents();
            }

            I_FormUtils.ShowForm(formTypeIndex.ScriptSetting, formOpenState.Browse, this);
        }

        private void buttonEditWord_Click(object sender, EventArgs e)
        {
            CommandWordEdit();
        }

        /// <summary>
        /// The Enabled check applies to every caller, not only the button. When the edit form is
        /// shown, formWords_FormClosed is attached to it so this window can react after the word
        /// editor closes.
        /// </summary>
        private void CommandWordEdit()
        {
            if (buttonEditWord.Enabled)
            {
                var form = (FormCommandWordsEdit)I_FormUtils.ShowForm(formTypeIndex.CommandWordEdit, formOpenState.Edit, this);
                form.FormClosed += new FormClosedEventHandler(formWords_FormClosed);
            }
        }
        private void i_DataGridViewWord_ColumnHeadersBorderStyleChanged(object sender, EventArgs e)
        {

        }

        private void radioButtonAsynchronous_CheckedChanged(object sender, EventArgs e)
        {
            ShowHideThreadsCountPanel();
        }
        /// <summary>
        /// Both radio handlers call this. The threads panel is visible only in asynchronous mode,
        /// and the synchronous button is forced to the opposite state. Setting
        /// radioButtonSynchronous.Checked can raise its CheckedChanged and call back here once, but
        /// that second pass finds the state already consistent and sets nothing new, so the calls
        /// stop.
        /// </summary>
        private void ShowHideThreadsCountPanel()
        {
            panelThreadsCount.Visible = radioButtonAsynchronous.Checked;
            radioButtonSynchronous.Checked = !radioButtonAsynchronous.Checked;
        }
        private void radioButtonSynchronous_CheckedChanged(object sender, EventArgs e)
        {
            ShowHideThreadsCountPanel();
        }
        private void buttonLog_Click(object sender, EventArgs e)
        {
            I_FormUtils.ShowForm(formTypeIndex.Log, formOpenState.Browse, this);
        }

        private void FormSetting_ReturnFromChildForm(I_Form form)
        {
            this.buttonSave.Focus();
        }

        /// <summary>
        /// Toggles groupBoxHiddenFeatures when T is pressed right after S while both Ctrl and Alt
        /// are held. Any key pressed without both modifiers resets _lastKey to None. Example:
        /// Ctrl+Alt+S stores S; Ctrl+Alt+T then toggles the box and stores T, so a second T does
        /// nothing until S is pressed again. Holding Ctrl and then pressing Alt stores the Alt key
        /// code, which the following S overwrites.
        /// </summary>
        private void FormSetting_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Alt && e.Control)
            {
                if (_lastKey == Keys.S && e.KeyCode == Keys.T)
                {
                    groupBoxHiddenFeatures.Visible = !groupBoxHiddenFeatures.Visible;
                }

                _lastKey = e.KeyCode;
            }
            else
            {
                _lastKey = Keys.None;
            }
        }

        private void buttonTools_Click(object sender, EventArgs e)
        {
            ChoiceSettingGroup(sender);
        }

        private void comboBoxLanguage_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_enableChangeLanguage)
            {
                if (comboBoxLanguage.SelectedItem != null)
                {
                    var pair = (KeyValuePair<string, string>)comboBoxLanguage.SelectedItem;
                }
            }
        }

        private void buttonLicense_Click(object sender, EventArgs e)
        {
            ChoiceSettingGroup(sender);
        }

        private void buttonAboutApp_Click(object sender, EventArgs e)
        {
            ShowAbout();
        }

        /// <summary>
        /// Static so other windows can call it. If GetStatValue returns null, LoadModule is tried
        /// once and the value is checked again; if it is still null, nothing is shown. The dialog
        /// title is ApplicationName, " - " and the application type. Any exception is swallowed, so
        /// a failure simply shows no dialog.
        /// </summary>
        public static void ShowAbout()
        {
            try
            {
                if (Program.FormMain.GetStatValue() == null)
                {
                    Program.FormMain.LoadModule();
                }
                if (Program.FormMain.GetStatValue() != null)
                    FormAboutEma.ShowDialog(Program.FormMain, Program.FormMain.GetStatValue(), true, 0, Program.FormMain.GetStatValue().ApplicationName + " - " + C_Data.ApplicationType.ToString());
            }
            catch
            {
            }
        }

        private void buttonCheckForUpdate_Click(object sender, EventArgs e)
        {
            Program.CheckForUpdate();
        }

        private void buttonLicenseActivation_Click(object sender, EventArgs e)
        {
            ActivateLic();
        }

        /// <summary>
        /// Uses the same lazy LoadModule-then-recheck pattern as ShowAbout, but without a try
        /// block, so exceptions reach the caller.
        /// </summary>
        public static void ActivateLic()
        {
            if (Program.FormMain.GetStatValue() == null)
            {
                Program.FormMain.LoadModule();
            }
            if (Program.FormMain.GetStatValue() != null)
                C_UsLibPublic.FormActivation.ShowDialog(Program.FormMain.GetStatValue(), true);
        }

        /// <summary>
        /// Unlike ShowAbout, this handler does not call LoadModule. If the value is null it does
        /// nothing. Otherwise Process.Start hands PurchaseUrl to the shell, and any error is shown
        /// as its message text.
        /// </summary>
        private void buttonPurchaseLicense_Click(object sender, EventArgs e)
        {
            try
            {
                if (Program.FormMain.GetStatValue() != null)
                    Process.Start(Program.FormMain.GetStatValue().PurchaseUrl);
            }
            catch (Exception ex)
            {
                I_MessageBox.Show(ex.Message);
            }
        }


        private void numericUpDownThreadsCount_ValueChanged(object sender, EventArgs e)
        {

        }

        private void numericUpDownThreadsCount_CausesValidationChanged(object sender, EventArgs e)
        {

        }

        private void numericUpDownThreadsCount_Validating(object sender, CancelEventArgs e)
        {

        }

        private void buttonBackup2_Click(object sender, EventArgs e)
        {
            StartBackUp("");
        }

        private void buttonRestore2_Click(object sender, EventArgs e)
        {
            StartRestore("");
        }

        private void textBoxToEmail_TextChanged(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(textBoxToEmail.Text))
            {
                textBoxToEmail.Text = "";
            }
        }

        private void textBoxSMTPServerName_TextChanged(object sender, EventArgs e)
        {
        }

        private void textBoxSMTPServerName_Leave(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Looks up mail server settings for the address in the login box. The form is filled only
        /// when the lookup reports no exception and at least one outgoing server. Returning early
        /// after a declined confirmation still passes through finally, so labelWait is hidden and
        /// the cursor restored on every path.
        /// </summary>
        private void GetEmailAutoconfig(bool showConfirmationDialog = false)
        {
            this.Cursor = Cursors.WaitCursor;
            try
            {
                labelWait.Visible = true;

                var autoconfig = new C_EmailAutoconfig();
                var config = autoconfig.GetSettings(textBoxSMTPLogin.Text);
                if (config.Exception == null && config.OutgoingServers.Count > 0)
                {
                    if (showConfirmationDialog)
                    {
                        if (I_MessageBox.Show(this, Properties.Resources.AutomaticEmailSettings, Properties.Resources.ConfirmationTitle, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK)
                        {
                            return;
                        }
                    }
                    // Server choice runs in priority order: first server with a Plain socket, else
                    // first TLS, else the first on port 25, then 465, then 587. If none match,
                    // serverIndex stays 0 and the first server is used. Example: servers [SSL on
                    // 465, TLS on 587] have no Plain entry, so the TLS one at index 1 is picked
                    // and port 587 is filled.
                    bool serverFound = false; ;
                    int serverIndex = 0;

                    for (int i = 0; i < config.OutgoingServers.Count; i++)
                    {
                        if (config.OutgoingServers[i].SocketType == C_EmailAutoconfig.C_EmailServer.TSocketType.Plain)
                        {
                            serverIndex = i;
                            serverFound = true;
                            break;
                        }
                    }

                    if (!serverFound)
                    {
                        for (int i = 0; i < config.OutgoingServers.Count; i++)
                        {
                            if (config.OutgoingServers[i].SocketType == C_EmailAutoconfig.C_EmailServer.TSocketType.TLS)
                            {
                                serverIndex = i;
                                serverFound = true;
                                break;
                            }
                        }
                    }

                    if (!serverFound)
                    {
                        for (int i = 0; i < config.OutgoingServers.Count; i++)
                        {
                            if (config.OutgoingServers[i].Port == 25)
                            {
                                serverIndex = i;
                                serverFound = true;
                                break;
                            }
                        }
                    }

                    if (!serverFound)
                    {
                        for (int i = 0; i < config.OutgoingServers.Count; i++)
                        {
                            if (config.OutgoingServers[i].Port == 465)
                            {
                                serverIndex = i;
                                serverFound = true;
                                break;
                            }
                        }
                    }

                    if (!serverFound)
                    {
                        for (int i = 0; i < config.OutgoingServers.Count; i++)
                        {
                            if (config.OutgoingServers[i].Port == 587)
                            {
                                serverIndex = i;
                                serverFound = true;
                                break;
                            }
                        }
                    }



                    comboBoxSMTPPort.Text = config.OutgoingServers[serverIndex].Port.ToString();
                    textBoxSMTPServerName.Text = config.OutgoingServers[serverIndex].HostName;
                    // The SSL box is cleared first and set again only for SSL or TLS sockets, so
                    // Plain and any other socket type leave it unchecked. Authentication is
                    // checked unless the server lists none.
                    checkBoxOutgoingSsl.Checked = false;
                    switch (config.OutgoingServers[serverIndex].SocketType)
                    {
                        case C_EmailAutoconfig.C_EmailServer.TSocketType.SSL:
                        case C_EmailAutoconfig.C_EmailServer.TSocketType.TLS:
                            checkBoxOutgoingSsl.Checked = true;
                            break;
                    }
                    checkBoxOutgoingAuthentication.Checked = (config.OutgoingServers[serverIndex].Authentication != C_EmailAutoconfig.C_EmailServer.TAuthentication.none);
                }
            }
            catch (Exception ex)
            {
                // The cursor is reset before the exception dialog so the dialog doesn't appear
                // with the wait cursor. finally resets it again for the other paths.
                this.Cursor = Cursors.Default;
                C_Exception.ShowException(ex, true);
            }
            finally
            {
                labelWait.Visible = false;
                this.Cursor = Cursors.Default;
            }
        }


        /// <summary>
        /// Autoconfiguration runs only when the login is non-empty and differs from the value
        /// captured in textBoxSMTPLogin_Enter. Both sides are lowercased, so "User@x" and "user@x"
        /// count as unchanged, and tabbing through the field leaves hand-entered server settings
        /// alone. The login is then parsed as an address to fill the From name and address; the To
        /// box is filled only if empty. Parse failures, such as a login that is not an address, are
        /// ignored.
        /// </summary>
        private void textBoxSMTPLogin_Leave(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(textBoxSMTPLogin.Text) && _smtpUserName != textBoxSMTPLogin.Text.ToLower())
            {
                GetEmailAutoconfig();
                try
                {
                    var mail = C_Functions.MailAddress(textBoxSMTPLogin.Text);
                    textBoxFromName.Text = mail.DisplayName;
                    textBoxEmailFrom.Text = mail.Address;
                    if (string.IsNullOrEmpty(textBoxToEmail.Text))
                    {
                        textBoxToEmail.Text = mail.Address;
                    }
                }
                catch
                {
                }
            }
            // Runs on every Leave, after autoconfiguration, so it overrides the authentication
            // value that autoconfiguration set: authentication is on exactly when a login is
            // present.
            checkBoxOutgoingAuthentication.Checked = !string.IsNullOrEmpty(textBoxSMTPLogin.Text);

        }

        private void FormSetting_FormClosing(object sender, FormClosingEventArgs e)
        {
            CheckPop3Changes(e);
        }
        /// <summary>
        /// EndEdit commits any pending row edit so GetChanges can see it. With changes present,
        /// Cancel keeps the window open through e.Cancel, No rolls the table back and Yes saves.
        /// Any exception, including a binding list that is not a DataView, is swallowed, and the
        /// window then closes without asking.
        /// </summary>
        private void CheckPop3Changes(FormClosingEventArgs e)
        {
            try
            {
                Program.FormMain.bindingSourceAccount.EndEdit();
                var dataViewAccount = Program.FormMain.bindingSourceAccount.List as DataView;
                if (dataViewAccount.Table.GetChanges() != null)
                {
                    switch (I_MessageBox.Show(this, Properties.Resources.SaveData, Properties.Resources.Question, MessageBoxButtons.YesNoCancel, System.Windows.Forms.MessageBoxIcon.Question))
                    {
                        case DialogResult.Cancel:
                            e.Cancel = true;
                            break;
                        case DialogResult.No:
                            dataViewAccount.Table.RejectChanges();
                            break;
                        case DialogResult.Yes:
                            SavePop3Settings();
                            break;
                    }

                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Focus moves to the button so the previous control's Leave runs before the WebPageGener
        /// form opens; unlike buttonAdvancedSettings_Click there is no DoEvents call here.
        /// </summary>
        private void buttonToolsSetting_Click(object sender, EventArgs e)
        {
            var button = sender as Button;
            if (button != null)
            {
                button.Focus();
            }

            I_FormUtils.ShowForm(formTypeIndex.WebPageGener, formOpenState.Browse, this);
        }

        private void textBoxSMTPLogin_TextChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Captures the login as it was on entry, lowercased, for the comparison in
        /// textBoxSMTPLogin_Leave.
        /// </summary>
        private void textBoxSMTPLogin_Enter(object sender, EventArgs e)
        {
            _smtpUserName = textBoxSMTPLogin.Text.ToLower();
        }

        /// <summary>
        /// Builds a client from the current, unsaved field values and sends one plain-text message.
        /// int.Parse throws on a non-numeric port, and the outer catch shows that error. The SSL
        /// option falls back to Auto when nothing is selected or the selected value can't be cast.
        /// </summary>
        private void buttonTestEmail_Click(object sender, EventArgs e)
        {
            try
            {
                this.Cursor = Cursors.WaitCursor;

                var port = int.Parse(comboBoxSMTPPort.Text);
                var sslOption = SecureSocketOptions.Auto;
                try
                {
                    if (comboBoxSslOption.SelectedValue != null)
                    {
                        sslOption = (SecureSocketOptions)comboBoxSslOption.SelectedValue;
                    }
                }catch{}


                var stmpClient = C_MailKit.CreateSmtpClient(textBoxSMTPServerName.Text, port, checkBoxOutgoingSsl.Checked,
                                                            textBoxSMTPLogin.Text, textBoxSMTPPassword.Text, sslOption);

                // Address errors are rethrown with a resource message followed by the original
                // message in parentheses on a new line, so the user sees which field failed and
                // why.
                MailAddress mailAddressFrom = null;
                try
                {
                    mailAddressFrom = C_Functions.MailAddress(textBoxEmailFrom.Text, textBoxFromName.Text);
                }
                catch (Exception ex)
                {
                    throw new Exception(Properties.Resources.EmailFromRequired + "\r\n(" + ex.Message + ")");
                }
                MailAddress mailAddressTo = null;
                try
                {
                    mailAddressTo = C_Functions.MailAddress(textBoxToEmail.Text);
                }
                catch (Exception ex)
                {
                    throw new Exception(Properties.Resources.EmailToRequired + "\r\n(" + ex.Message + ")");
                }
                var testMessage = new MailMessage(mailAddressFrom, mailAddressTo);
                testMessage.IsBodyHtml = false;
                testMessage.Subject = Properties.Resources.TestEmailSubject;
                testMessage.Body = Properties.Resources.TestMessageBody;

                C_SmtpOptions.SetHeader(testMessage, false, null);

                // MimeKit's explicit conversion turns the System.Net.Mail message into a
                // MimeMessage for the MailKit client. The success message appears only if Send
                // returns without throwing.
                stmpClient.Send((MimeKit.MimeMessage)testMessage);
                I_MessageBox.Show(this, Properties.Resources.EmailSent);
            }
            catch (Exception ex)
            {
                this.Cursor = Cursors.Default;
                C_Exception.ShowException(ex, true);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }

        }



        private void i_DataGridViewWord_RowErrorTextChanged(object sender, DataGridViewRowEventArgs e)
        {
        }

        private void i_DataGridViewWord_CellErrorTextChanged(object sender, DataGridViewCellEventArgs e)
        {
        }

        private void i_DataGridViewWord_CellErrorTextNeeded(object sender, DataGridViewCellErrorTextNeededEventArgs e)
        {

        }

        private void i_DataGridViewWord_RowErrorTextNeeded(object sender, DataGridViewRowErrorTextNeededEventArgs e)
        {

        }

        /// <summary>
        /// Having a DataError handler keeps the grid from showing its default error dialog for
        /// values it can't convert or commit; the handler also sets Cancel.
        /// </summary>
        private void dataGridViewAccount_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            e.Cancel = true;
        }

        /// <summary>
        /// The dialog starts with the current login. On OK it copies server, login, password and
        /// SSL, turns authentication on and uses the username as the From address. The port is
        /// copied in its own try block, so a missing port selection reports an error but keeps the
        /// fields already copied. A null server selection throws before anything is copied.
        /// </summary>
        private void buttonTurboSmtp_Click(object sender, EventArgs e)
        {
            try
            {
                var formTurboSmtp = new FormTurboSmtp();
                formTurboSmtp.textBoxUsername.Text = textBoxSMTPLogin.Text;
                if (formTurboSmtp.ShowDialog(this) == DialogResult.OK)
                {
                    textBoxSMTPServerName.Text = formTurboSmtp.comboBoxServer.SelectedItem.ToString();
                    textBoxSMTPLogin.Text = formTurboSmtp.textBoxUsername.Text;
                    textBoxSMTPPassword.Text = formTurboSmtp.textBoxPassword.Text;
                    checkBoxOutgoingSsl.Checked = formTurboSmtp.checkBoxSsl.Checked;
                    checkBoxOutgoingAuthentication.Checked = true;
                    textBoxEmailFrom.Text = formTurboSmtp.textBoxUsername.Text;
                    try
                    {
                        comboBoxSMTPPort.Text = formTurboSmtp.comboBoxPort.SelectedValue.ToString();
                    }
                    catch (Exception ex)
                    {
                        C_Exception.ShowException(ex, true);
                    }
                }
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
        }

        private void linkLabelSMTP_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            ShowWebPage(Properties.Resources.urlSmtpRecommendations);
        }

        /// <summary>
        /// Static helper for the link labels. Process.Start opens the URL through the shell, and
        /// any failure is ignored silently; labelAutoImport_LinkClicked reports its errors instead.
        /// </summary>
        public static void ShowWebPage(string url)
        {
            try
            {
                Process.Start(url);
            }
            catch (Exception)
            {
            }
        }

        private void linkLabelFreeSmtp_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {

        }

        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            ShowWebPage(Properties.Resources.urlFreeSmtpServices);
        }

        /// <summary>
        /// The mailer name box is read-only except in "user" mode. null, "" and "none" clear the
        /// name. "user" keeps existing text and fills the standard name only when the box is empty.
        /// "random" generates a fresh name on every call. Any other value sets the standard name.
        /// Exceptions, such as an item that is not a string pair, are ignored.
        /// </summary>
        private void comboBoxMailerMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (comboBoxMailerMode.SelectedItem != null)
                {
                    var mailerMode = (KeyValuePair<string, string>)comboBoxMailerMode.SelectedItem;
                    textBoxMailerName.ReadOnly = true;
                    
                    switch (mailerMode.Value)
                    {
                        case null:
                        case "":
                        case "none":
                            textBoxMailerName.Text = "";
                            break;
                        case "user":
                            textBoxMailerName.ReadOnly = false;
                            if (string.IsNullOrEmpty(textBoxMailerName.Text))
                            {
                                textBoxMailerName.Text = C_SmtpOptions.StandardMailerName;
                            }
                            break;
                        case "random":
                            textBoxMailerName.Text = C_SmtpOptions.GenerateMailerName("");
                            break;
                        default:
                            textBoxMailerName.Text = C_SmtpOptions.StandardMailerName;
                            break;
                    }
                }
            }
            catch { }
        }
        private void textBoxMailerName_TextChanged(object sender, EventArgs e)
        {

        }

        private void label10_Click(object sender, EventArgs e)
        {

        }

        private void tabPageSMTPSetting_Click(object sender, EventArgs e)
        {

        }

        private void groupBoxEmail_Enter(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Reapplies the mailer mode each time the SMTP tab is entered, which refreshes the
        /// read-only state and, in random mode, generates a new name each time.
        /// </summary>
        private void tabPageSMTPSetting_Enter(object sender, EventArgs e)
        {
            comboBoxMailerMode_SelectedIndexChanged(this, new EventArgs());
        }

        private void linkLabel2_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            ShowWebPage(Properties.Resources.UrlListUnsubscribe);
        }

        private void FormSetting_Shown(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// SwitchToTab runs whenever the window becomes visible, not when it is hidden.
        /// </summary>
        private void FormSetting_VisibleChanged(object sender, EventArgs e)
        {
            if (Visible)
            {
                SwitchToTab();
            }
        }

        private void labelWordCaption_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            ShowWebPage(Properties.Resources.UrlExampleUnsubscribe);
        }

        private void dataGridViewHeader_RowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
        {

        }

        /// <summary>
        /// Any answer other than Yes cancels the grid's deletion of the header row.
        /// </summary>
        private void dataGridViewHeader_UserDeletingRow(object sender, DataGridViewRowCancelEventArgs e)
        {
            if (I_MessageBox.Show(this, Properties.Resources.DeleteRecord, Properties.Resources.ConfirmationTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
            {
                e.Cancel = true;
            }
        }

        private void dataGridViewHeader_UserDeletedRow(object sender, DataGridViewRowEventArgs e)
        {

        }

        private void c_TabControlSmtp_Enter(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Calls the data module's AddingNew handler directly, with fresh event args and the
        /// automatic import binding source as sender, before opening the edit form.
        /// </summary>
        private void button4_Click(object sender, EventArgs e)
        {
            _dataModulAutoImport._bindingSourceWebService_AddingNew(_dataModulAutoImport.BindingSourceAutoImport, new System.ComponentModel.AddingNewEventArgs());
            ShowAutoImportForm();
        }

        private void i_DataGridViewAutoImport_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            e.Cancel = true;
        }

        /// <summary>
        /// Does nothing when the binding source has no current record. Otherwise the record is
        /// removed only after a Yes answer, and errors are shown rather than thrown.
        /// </summary>
        private void button3_Click(object sender, EventArgs e)
        {
            try
            {
                if (_dataModulAutoImport.BindingSourceAutoImport.Current != null)
                {
                    if (I_MessageBox.Show(this, Properties.Resources.DeleteRecordConfirmation, Properties.Resources.ConfirmationTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        _dataModulAutoImport.BindingSourceAutoImport.RemoveCurrent();
                    }
                }
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
        }

        private void buttonAutoImpordEdit_Click(object sender, EventArgs e)
        {
            ShowAutoImportForm();
        }

        /// <summary>
        /// Used for both add and edit, always in Insert state. The form receives the same data
        /// module and binding source the grid uses, so its edits land in the rows this window
        /// shows. formAutoImport_FormClosed is attached to save the results.
        /// </summary>
        private void ShowAutoImportForm()
        {
            try
            {
                var form = (FormAutoImport)I_FormUtils.ShowForm(formTypeIndex.SettingsAutoImport, formOpenState.Insert, this);
                form.DataModulAutoImport = _dataModulAutoImport;
                form.BindingSourceAutoImport = _dataModulAutoImport.BindingSourceAutoImport;
                form.FormClosed += new FormClosedEventHandler(formAutoImport_FormClosed);
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
        }

        /// <summary>
        /// Only an OK result saves. Any other result leaves the edits unsaved by this handler.
        /// </summary>
        private void formAutoImport_FormClosed(object sender, FormClosedEventArgs e)
        {
            var form = (FormAutoImport)sender;
            if (form != null)
            {
                if (form.DialogResult == DialogResult.OK)
                {
                    SaveAutoImport();
                    // Mono's DataView reports the committed new row as added a second time, and the grid shows a
                    // blank row for it until the bindings are reset.
                    _dataModulAutoImport.BindingSourceAutoImport.ResetBindings(false);
                }
            }
        }

        /// <summary>
        /// Opens the settings window for the word group and selects the page on it, passing this
        /// window's buttonWordSetting as the sender to ChoiceSettingGroup. Errors are shown, not
        /// thrown.
        /// </summary>
        private void linkLabelPop_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                var form = (FormSetting)I_FormUtils.ShowSettingForm(this, settingGroup.WordSetting);
                if (form != null)
                {
                    form.ChoiceSettingGroup(buttonWordSetting);
                }
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
        }

        private void labelAutoImport_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start(Properties.Resources.UrlAutoImport);
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
        }

        private void linkLabelSmtpNotWork_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            ShowWebPage(Properties.Resources.UrlSmtpNotWork);
        }

        private void comboBoxSMTPPort_TextChanged(object sender, EventArgs e)
        {
            ShowPortWarning();
        }

        private void ShowPortWarning()
        {

        }
        /// <summary>
        /// Automatic mode disables the editor list and selects its first item's value. Manual mode
        /// selects the version returned by C_WebBrowser.GetEmulationBrowserVersion. A restart is
        /// flagged only while _enableChanges is true. Errors, such as an empty item list, are
        /// ignored.
        /// </summary>
        private void checkBoxHtmlCompatibilityAuto_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                comboBoxHtmlEditor.Enabled = !checkBoxHtmlCompatibilityAuto.Checked;
                if (checkBoxHtmlCompatibilityAuto.Checked)
                {
                    comboBoxHtmlEditor.SelectedValue = ((KeyValuePair<string, int>)comboBoxHtmlEditor.Items[0]).Value;
                }
                else
                {
                    comboBoxHtmlEditor.SelectedValue = C_WebBrowser.GetEmulationBrowserVersion();
                }
                if (_enableChanges)
                {
                    _restartIsRequired = true;
                }

            }
            catch { }
       
        }

        /// <summary>
        /// Like the checkbox handler, this marks a restart only while _enableChanges is true.
        /// </summary>
        private void comboBoxHtmlEditor_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_enableChanges)
            {
                _restartIsRequired = true;
            }

        }

        /// <summary>
        /// Prompts for an address, prefilled with the current From address, and builds
        /// "&lt;mailto:address&gt;". Only the first header named list-unsubscribe (any case) is
        /// considered. If its value already contains the entry (case-insensitive), nothing changes;
        /// otherwise the entry is appended. Example: "&lt;mailto:a@x&gt;" plus b@x gives
        /// "&lt;mailto:a@x&gt;, &lt;mailto:b@x&gt;". Resetting DataSource makes the grid show the
        /// changed value.
        /// </summary>
        private void buttonInsertUnsubEmail_Click(object sender, EventArgs e)
        {
            try
            {
                var frm = new FormEmailAddress();
                frm.textBoxEmail.Text = c_Options.SmtpOptions.EmailFrom;
                if (frm.ShowDialog(this) == DialogResult.OK)
                {
                    var email = string.Format("<mailto:{0}>", frm.textBoxEmail.Text);
                    var unsubHeader = new C_SmtpOptions.NameValue("List-Unsubscribe", email);
                    bool isExistsUnsubHeader = false;
                    foreach (var nameValue in c_Options.SmtpOptions.HeaderExtensions)
                    {
                        if (nameValue.Name.ToLower() == "list-unsubscribe")
                        {
                            isExistsUnsubHeader = true;
                            unsubHeader = nameValue;
                            if (unsubHeader.Value.IndexOf(email, StringComparison.CurrentCultureIgnoreCase) >= 0)
                            {
                                break;
                            }
                            else
                            {
                                unsubHeader.Value = unsubHeader.Value + ", " + email;
                                dataGridViewHeader.AutoGenerateColumns = false;
                                dataGridViewHeader.DataSource = null;
                                dataGridViewHeader.DataSource = c_Options.SmtpOptions.HeaderExtensions;
                                break;
                            }
                        }

                    }
                    // With no existing header, the new NameValue is added to HeaderExtensions.
                    if (!isExistsUnsubHeader)
                    {
                        // Mono's grid fails on a row added to the list it shows, so the list is
                        // given to it again after the add, as above.
                        dataGridViewHeader.DataSource = null;
                        c_Options.SmtpOptions.HeaderExtensions.Add(unsubHeader);
                        dataGridViewHeader.DataSource = c_Options.SmtpOptions.HeaderExtensions;
                    }
                }
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
        }

        /// <summary>
        /// ApplySmtpOptionsList runs before c_Options.SmtpOptions is replaced, so it still sees the
        /// previously selected profile. The selected key is kept in _currentSmtpName for
        /// buttonDeleteSmtp_Click, and the default profile can't be deleted. The default profile's
        /// name is set to "*", and any other profile is named after its key.
        /// </summary>
        private void comboBoxSmtpServerList_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                ApplySmtpOptionsList();
                if (comboBoxSmtpServerList.SelectedItem != null)
                {
                    var selected = (KeyValuePair<string, C_SmtpOptions>)comboBoxSmtpServerList.SelectedItem;
                    _currentSmtpName = selected.Key;
                    c_Options.SmtpOptions = selected.Value;
                    buttonDeleteSmtp.Enabled = !c_Options.SmtpOptions.IsDefault;
                    if (c_Options.SmtpOptions.IsDefault)
                    {
                        c_Options.SmtpOptions.SmtpOptionsName = "*";
                    }
                    else
                    {
                        c_Options.SmtpOptions.SmtpOptionsName = selected.Key;
                    }

                    c_Options.SmtpOptionsList[selected.Key].SmtpOptionsName = selected.Key;
                    DataBindSmtp(c_Options.SmtpOptionsList[selected.Key]);
                }
            }
            catch (Exception ex)
            {

                C_Exception.ShowException(ex, true);
            }
        }

        /// <summary>
        /// Only the Business, Enterprise and Unlimited editions may add profiles; the others see
        /// the limitations dialog and stop. The new entry is stored under "SmtpServer" with the
        /// entered name and the XML of the currently shown options, so it starts as a copy of them.
        /// The list is then rebound and the new name selected, and a failed selection is ignored.
        /// </summary>
        private void buttonAddSmtp_Click(object sender, EventArgs e)
        {
            try
            {
                switch (C_Data.ApplicationType)
                {
                    case C_Data.ApplicationTypeEnum.Business:
                    case C_Data.ApplicationTypeEnum.Enterprise:
                    case C_Data.ApplicationTypeEnum.Unlimited:
                        break;
                    default:
                        var frmLimitations = new FormLimitations();
                        frmLimitations.ShowDialog(this);
                        return;
                }

                FormSmtpName frm = new FormSmtpName();
                if (frm.ShowDialog(this) == DialogResult.OK)
                {
                    c_Options.Settings.SetValue("SmtpServer", frm.textBoxSmtpName.Text, c_Options.SmtpOptions.ToXmlString());
                    BindSmtpServerList();
                    try
                    {
                        comboBoxSmtpServerList.Text = frm.textBoxSmtpName.Text;
                    }
                    catch { }
                }
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
        }

        /// <summary>
        /// Deletes the profile named by _currentSmtpName after confirmation and rebinds the list.
        /// </summary>
        private void buttonDeleteSmtp_Click(object sender, EventArgs e)
        {
            try
            {
                if (MessageBox.Show(string.Format(Properties.Resources.SmtpSettingsDelete, _currentSmtpName),
                                    Properties.Resources.ConfirmationTitle, MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    c_Options.Settings.DeleteValue("SmtpServer", _currentSmtpName);
                    BindSmtpServerList();
                }
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
        }

        /// <summary>
        /// Clicking the profile list shows the limitations dialog unless the edition is Business or
        /// Enterprise. The handler changes nothing else.
        /// </summary>
        private void comboBoxSmtpServerList_Click(object sender, EventArgs e)
        {
            switch (C_Data.ApplicationType)
            {
                case C_Data.ApplicationTypeEnum.Business:
                case C_Data.ApplicationTypeEnum.Enterprise:
                    break;
                default:
                    var frmLimitations = new FormLimitations();
                    frmLimitations.ShowDialog(this);
                    return;
            }


        }

        /// <summary>
        /// The null-conditional calls make the close do nothing when the data module or its
        /// connection was never created.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            // The automatic import list's connection is this window's own and closes with it, so a
            // restore from a later Settings window finds the database free.
            if (disposing)
            {
                _dataModulAutoImport?.DbConnection?.Close();
            }
            base.Dispose(disposing);
        }
    }
}
