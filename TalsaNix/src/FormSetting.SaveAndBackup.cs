/*
 * Saves and reloads the settings window's options, manages the command-word list, and runs
 * database backup and restore. Saving starts in buttonSave_Click, which runs the Save steps in a
 * fixed order; each step catches its own exception, shows it and sets the shared static
 * _saveStepFailed flag, so the window reloads options and closes only when no step failed and
 * nothing reached the outer handler. Loading runs on form Load through LoadConfig, LoadOptions and
 * LoadHtmlCompatibility, and only then sets _enableChanges. The PositionChanged handler of
 * _bindingSourceWord keeps _selectedWordRowView, the split subject text and the lock, edit and
 * delete buttons in step with the current word row. Backup and restore take their file path from
 * the argument, the stored BackupPath value or a default under C_Data.DataPath, and write progress
 * lines into textBoxBackupOutput through static events on C_DataModul.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace TalsaNix
{
	public partial class FormSetting : I_Form
	{
		/// <summary>
		/// Shows the window if it is hidden, then selects SMTP tab pages 1 and 0 in turn before
		/// putting back the index that was selected on entry. The inner catch swallows errors from
		/// selecting a page, so the saved index is still restored; the outer catch swallows
		/// everything else.
		/// </summary>
		private void SwitchToTab()
		{
			try
			{
				if (!Visible)
				{
					Visible = true;
				}

				int index = c_TabControlSmtp.SelectedIndex;
				try
				{
					// Counts down, so page 0 is the last one visited before the original index is
					// set again.
					for (int i = 1; i >= 0; i--)
					{
						c_TabControlSmtp.SelectedIndex = i;
					}
				}
				catch { }
				c_TabControlSmtp.SelectedIndex = index;
			}
			catch { }
		}
		#region Properties
		/// <summary>
		/// dataBinding to seznam povelů a alternativních slov
		/// </summary>
		public BindingSource BindingSourceWord
		{
			get
			{
				return _bindingSourceWord;
			}
			set
			{
				_bindingSourceWord = value;
			}
		}

		/// <summary>
		/// dataBinding to globální seznam mailing listů
		/// </summary>
		public BindingSource BindingSourceSubscriberList
		{
			get
			{
				return _bindingSourceSubscriberList;
			}
			set
			{
				_bindingSourceSubscriberList = value;
			}
		}

		/// <summary>
		/// seznam nalezených povelů v subjektu
		/// </summary>
		public Dictionary<string, string> Commands
		{
			get
			{
				return _commands;
			}
			set
			{
				_commands = value;
			}
		}

		/// <summary>
		/// část subjektu - povel
		/// </summary>
		public string TextWordBegin
		{
			// Holds the part of the selected word's subject format that comes before the [[ID]]
			// marker, or the whole format when there is no marker; the word PositionChanged
			// handler fills it.
			get
			{
				return _textWordBegin;
			}
			set
			{
				_textWordBegin = value;
			}
		}

		/// <summary>
		/// Část subjektu - parametry za povelem
		/// </summary>
		public string TextWordEnd
		{
			// Holds the part of the subject format after the [[ID]] marker, or an empty string
			// when there is no marker.
			get
			{
				return _textWordEnd;
			}
			set
			{
				_textWordEnd = value;
			}
		}
		#endregion

		#region CheckBoxAutoBackup
		/// <summary>
		/// Copies the auto-backup settings from Program.Options into the checkboxes and the limit
		/// field. When Options is null, the controls keep their current values.
		/// </summary>
		private void LoadBackupSettings()
		{
			try
			{
				if (Program.Options != null)
				{
					// Refreshes the auto-backup values from storage before they are read, so the
					// controls show what is stored and not an older copy held in memory.
					Program.Options.LoadAutobackup();
					checkBoxAutoBackup.Checked = Program.Options.AutoBackup.Enabled;
					checkBoxAutoBackupQuestion.Checked = Program.Options.AutoBackup.ShowQuestion;
					checkBoxBackupDay.Checked = Program.Options.AutoBackup.OnePerDay;
					checkBoxBackupLimit.Checked = Program.Options.AutoBackup.DeleteOld;
					// NumericUpDown.Value throws ArgumentOutOfRangeException when the stored limit
					// lies outside the control's Minimum to Maximum range; the catch below shows
					// that error.
					numericUpDownBackupLimit.Value = Program.Options.AutoBackup.BackupLimit;
				}
			}
			catch (Exception exception)
			{
				C_Exception.ShowException(exception, true);
			}
		}
		#endregion

		#region bindingSourceWord

		/// <summary>
		/// Runs whenever the current word row changes, and is also called directly after adding or
		/// deleting a word. It updates _selectedWordRowView, splits the subject format into
		/// _textWordBegin and _textWordEnd, and sets the button states and the unlock button text
		/// from the row's Word_Unlocked value.
		/// </summary>
		private void _bindingSourceWord_PositionChanged(object sender, EventArgs e)
		{
			try
			{
				if (_bindingSourceWord.Current != null)
				{
					_selectedWordRowView = _bindingSourceWord.Current as System.Data.DataRowView;
				}
				else
				{
					_selectedWordRowView = null;
					// With no current row the bindings are refreshed so the bound controls stop
					// showing the last selected word.
					// Under Mono the refresh raises PositionChanged again, so this handler is off meanwhile.
					_bindingSourceWord.PositionChanged -= _bindingSourceWord_PositionChanged;
					_bindingSourceWord.ResetBindings(false);
					_bindingSourceWord.PositionChanged += _bindingSourceWord_PositionChanged;
				}
				// Here "enabled" means the row is locked: it ends up true when Word_Unlocked is
				// false, cannot be read, or when there is no current row. Edit and delete are
				// turned on only when it is false.
				bool enabled = true;

				if (_selectedWordRowView != null)
				{
					// The unlock button needs at least one row in the list.
					buttonUnlock.Enabled = _bindingSourceWord.Count > 0;
					buttonDeleteWord.Enabled = (_bindingSourceWord.Count > 0);
					buttonEditWord.Enabled = (_bindingSourceWord.Count > 0);

					try
					{
						// A null or unconvertible Word_Unlocked throws in Convert.ToBoolean and is
						// treated as locked.
						enabled = !Convert.ToBoolean(_selectedWordRowView["Word_Unlocked"]);
					}
					catch { enabled = true; }
					try
					{
						// rozdělení na časti před a za klíčovým slovem pro 3-dílný odběr
						string word = _selectedWordRowView["Word_SubjectFormat"].ToString();
						// The search ignores case, so "[[id]]" also matches. Example: "Unsubscribe
						// [[ID]] now" gives index 12, begin "Unsubscribe " and end " now"; the 6
						// skipped characters are the length of "[[ID]]".
						int index = word.IndexOf("[[ID]]", StringComparison.CurrentCultureIgnoreCase);
						if (index >= 0)
						{
							// klíčové slovo zvýrazňující email odběratele 
							_textWordBegin = word.Substring(0, index);
							_textWordEnd = word.Substring(index + 6);
						}
						else
						{
							_textWordBegin = word;
							_textWordEnd = "";
						}
					}
					catch { }
				}
				else
				{
					// With no current row the unlock button is off, and because enabled stays
					// true, edit and delete are turned off below as well.
					buttonUnlock.Enabled = false;
				}
				// These assignments replace the Count-based values set above, so edit and delete
				// follow the lock state alone.
				this.buttonEditWord.Enabled = !enabled;
				this.buttonDeleteWord.Enabled = !enabled;

				// The button offers the opposite of the current state: a locked row shows the
				// unlock text, and an unlocked row shows the lock text.
				if (enabled)
				{
					buttonUnlock.Text = Properties.Resources.WordUnlockButton;
				}
				else
				{
					buttonUnlock.Text = Properties.Resources.WordLockButton;
				}
			}
			catch { }
		}

		/// <summary>
		/// Creates the new subscriber-list row itself on the underlying DataView, with a null GUIN
		/// and the placeholder name. It returns that row through e.NewObject so the BindingSource
		/// uses it instead of creating its own, then moves the position onto it.
		/// </summary>
		private void bindingSourceSubscriberList_AddingNew(object sender, System.ComponentModel.AddingNewEventArgs e)
		{
			// The binding source's List has to be a DataView; for any other type the as-cast gives
			// null and AddNew throws.
			System.Data.DataRowView rowView = (_bindingSourceSubscriberList.List as System.Data.DataView).AddNew();
			rowView["SubsL_GUIN"] = DBNull.Value;
			rowView["SubsL_Name"] = Properties.Resources.WordNoneSubscriberList;
			e.NewObject = rowView;
			_bindingSourceSubscriberList.Position = _bindingSourceSubscriberList.List.IndexOf(rowView);
		}

		/// <summary>
		/// Builds a new command word with a random id, command "U", the default unsubscribe subject
		/// format and no subscriber list, and makes it the current row.
		/// </summary>
		private void _bindingSourceWord_AddingNew(object sender, System.ComponentModel.AddingNewEventArgs e)
		{
			System.Data.DataRowView rowView = (_bindingSourceWord.List as System.Data.DataView).AddNew();
			rowView["Word_GUIN"] = C_Functions.GetRandomId();
			rowView["Word_Command"] = "U";
			// A value of 1 converts to true in the position handler, so a new word starts unlocked
			// and its edit and delete buttons are enabled.
			rowView["Word_Unlocked"] = 1;
			rowView["Word_SubjectFormat"] = Properties.Resources.WordDefaultUnsubscribe;
			rowView["Word_SubscriberList_GUIN"] = DBNull.Value;
			e.NewObject = rowView;
			_bindingSourceWord.Position = _bindingSourceWord.List.IndexOf(rowView);
			// PositionChanged fires only when the position actually changes, so the handler is
			// called directly to make sure the selection and the split subject text match the new
			// row.
			_bindingSourceWord_PositionChanged(sender, e);
		}
		#endregion

		#region LoadOptions
		/// <summary>
		/// Načte nastavení programu z tabulek Program.Options
		/// </summary>
		void LoadOptions()
		{
			// The options are reloaded only when startup finished in the OK state. After that, the
			// mailer mode handler is run as if the combo box had changed, so the controls that
			// depend on it are set again.
			try
			{
				if (Program.AfterStartStateActual == Program.AfterStartState.OK)
				{
					Program.Options.LoadOptions(null);
					this.comboBoxMailerMode_SelectedIndexChanged(
						sender: this, e: new System.EventArgs());
				}
			}
			catch (Exception e)
			{
				C_Exception.ShowException(e, true);
			}
		}
		#endregion

		private void c_MetroButtonCancel_Click(object sender, EventArgs e)
		{
		}

		private void c_MetroButtonOK_Click(object sender, EventArgs e)
		{
		}

		#region buttonCancel
		/// <summary>
		/// Commits any pending edit on the account binding source, discards all uncommitted account
		/// changes, reloads the options from storage and closes the window. The reload also runs
		/// when rejecting fails, because that catch is empty.
		/// </summary>
		private void buttonCancel_Click(object sender, System.EventArgs e)
		{
			try
			{
				Program.FormMain.bindingSourceAccount.EndEdit();
				System.Data.DataView dataView = Program.FormMain.bindingSourceAccount.List as System.Data.DataView;
				// GetChanges returns null when no row changed, so RejectChanges runs only when
				// there is something to undo.
				if (dataView.Table.GetChanges() != null)
				{
					dataView.Table.RejectChanges();
				}
			}
			catch
			{
			}
			LoadOptions();
			I_FormUtils.CloseForm(this);

		}
		#endregion

		#region buttonSave
		/// <summary>
		/// Static, so every instance of the window shares it. buttonSave_Click clears it at the
		/// start of each save, and any Save step that catches its own error sets it.
		/// </summary>
		private static bool _saveStepFailed;

		private void buttonSave_Click(object sender, System.EventArgs e)
		{
			bool ok = true;
			_saveStepFailed = false;
			try
			{
				// Commits the grid's pending cell edit first so its value reaches the data before
				// anything is written.
				dataGridViewHeader.EndEdit();
				// The steps that write to the database run only when startup finished in the OK
				// state. HTML compatibility and the language choice are saved in every case.
				if (Program.AfterStartStateActual == Program.AfterStartState.OK)
				{
					// The SMTP list has to be copied into c_Options before SaveOptions writes it;
					// in the reverse order the previous list would be saved.
					ApplySmtpOptionsList();
					c_Options.SaveOptions();
					FormSetting.SavePop3Settings();
					SaveWord();
					SaveBackupSettings();
					SaveAutoImport();
					SaveConfig();
				}
				SaveHtmlCompatibility();

				if (comboBoxLanguage.SelectedItem != null)
				{
					KeyValuePair<string, string> language = (KeyValuePair<string, string>)comboBoxLanguage.SelectedItem;
					// "auto" stores an empty language value. Any other choice is stored only when
					// it differs from the current culture's name; for example, choosing "cs-CZ"
					// while already running in cs-CZ writes nothing.
					if (language.Value != "auto")
					{
						if (System.Globalization.CultureInfo.CurrentCulture.ToString() != language.Value)
						{
							C_Functions.SetUserValue("Language", language.Value);
						}
					}
					else
					{
						C_Functions.SetUserValue("Language", "");
					}

					// Any change from the language the window opened with marks a restart as
					// needed, including a change to or from "auto".
					if (originalLanguage != language.Value)
					{
						_restartIsRequired = true;
					}
				}

				RestartIfRequired();
			}
			catch (Exception exception)
			{
				ok = false;
				C_Exception.ShowException(exception, true);
			}
			finally
			{
				// The window reloads options and closes only when no exception reached the catch
				// above and no step set _saveStepFailed; otherwise it stays open with the user's
				// edits intact.
				if (ok && !_saveStepFailed)
				{
					try
					{
						c_Options.LoadOptions(null);
						I_FormUtils.CloseForm(this);
					}
					catch (Exception exception)
					{
						C_Exception.ShowException(exception, true);
					}
				}
			}
		}

		/// <summary>
		/// Rebuilds c_Options.SmtpOptionsList from the combo box items. Any failure, such as a
		/// duplicate key in Add, leaves the list cleared or partly filled and marks the save as
		/// failed.
		/// </summary>
		private void ApplySmtpOptionsList()
		{
			try
			{
				_bindingSourceSmtpList.EndEdit();
				c_Options.SmtpOptionsList.Clear();
				// The typed foreach variable casts each item, so an item that is not a
				// KeyValuePair of string and C_SmtpOptions throws InvalidCastException.
				foreach (KeyValuePair<string, C_SmtpOptions> smtpOption in comboBoxSmtpServerList.Items)
				{
					c_Options.SmtpOptionsList.Add(smtpOption.Key, smtpOption.Value);
				}
			}
			catch (Exception exception)
			{
				_saveStepFailed = true;
				C_Exception.ShowException(exception, true);
			}
		}

		private void RestartIfRequired()
		{
			// Needs both the restart flag and an OK from the user. On Cancel nothing happens, and
			// the new language takes effect at the next start.
			if (_restartIsRequired && I_MessageBox.Show(this, Properties.Resources.Restart, Properties.Resources.ConfirmationTitle, MessageBoxButtons.OKCancel) == DialogResult.OK)
			{
				// Turns off the main form's close question so Close does not stop to ask the user.
				Program.FormMain.QuestionOnClose = false;
				Program.FormMain.Close();
				try
				{
					// Pumps messages until the main form is disposed, so its close handling
					// finishes before the new process starts. Any exception while polling is
					// swallowed.
					while (!Program.FormMain.IsDisposed)
					{
						Application.DoEvents();
					}
				}
				catch { }
				// Starts the same executable with the /restart argument. The current process is
				// not ended here, and the caller goes on with its own steps.
				System.Diagnostics.Process.Start(Application.ExecutablePath, "/restart");
			}
		}

		public void SaveHtmlCompatibility()
		{
			try
			{
				// The auto flag is stored first, so it is kept even if applying the browser
				// version fails below.
				C_Functions.SetUserValue("HtmlCompatibilityAuto", checkBoxHtmlCompatibilityAuto.Checked);
				// In auto mode the major version of the embedded browser control is used.
				int selectedVersion = c_webBrowser.Version.Major;
				try
				{
					if (!checkBoxHtmlCompatibilityAuto.Checked)
					{
						// Unboxing needs the selected value to be a boxed int. A null or any other
						// type throws, is swallowed, and leaves the browser's own version in
						// place.
						selectedVersion = (int)comboBoxHtmlEditor.SelectedValue;
					}
				}
				catch { }

				C_WebBrowser.SetHtmlCompatibility(selectedVersion, checkBoxHtmlCompatibilityAuto.Checked);
			}
			catch (Exception e)
			{
				_saveStepFailed = true;
				C_Exception.ShowException(e, true);
			}
		}

		public void LoadHtmlCompatibility()
		{
			try
			{
				bool auto = false;
				// Defaults to auto when nothing is stored yet.
				auto = C_Functions.GetUserValueBoolean("HtmlCompatibilityAuto", true);
				checkBoxHtmlCompatibilityAuto.Checked = auto;

				int selectedVersion = C_WebBrowser.GetEmulationBrowserVersion();
				comboBoxHtmlEditor.SelectedValue = selectedVersion;
				// Setting Checked raises CheckedChanged only when the value actually changes, so
				// the handler is called directly to bring the dependent controls into line with
				// the loaded state.
				checkBoxHtmlCompatibilityAuto_CheckedChanged(checkBoxHtmlCompatibilityAuto, new EventArgs());
			}
			catch (Exception e)
			{
				C_Exception.ShowException(e, true);
			}
		}

		public void SaveConfig()
		{
			try
			{
				// The key names must match the ones LoadConfig reads, including the spelling
				// "FormSavePostion".
				C_Functions.SetUserValue("FormSavePostion", checkBoxSavePositions.Checked);
				C_Functions.SetUserValue("ShowCloseDialog", checkBoxShowCloseDialog.Checked);

			}
			catch (Exception e)
			{
				_saveStepFailed = true;
				C_Exception.ShowException(e, true);
			}
		}

		public void LoadConfig()
		{
			try
			{
				// Both options default to on when nothing is stored.
				checkBoxSavePositions.Checked = C_Functions.GetUserValueBoolean("FormSavePostion", true);
				checkBoxShowCloseDialog.Checked = C_Functions.GetUserValueBoolean("ShowCloseDialog", true);
			}
			catch (Exception e)
			{
				C_Exception.ShowException(e, true);
			}
		}

		// Methods
		public static void SavePop3Settings()
		{
			try
			{
				// Writes the pending account changes through the main form's data module, then
				// accepts them so the DataSet no longer reports them as changed. If Update throws,
				// AcceptChanges is skipped and the changes stay pending.
				Program.FormMain.DataModulAccount.Update(Program.FormMain.c_DataSetAccount);
				Program.FormMain.c_DataSetAccount.AcceptChanges();
			}
			catch (Exception e)
			{
				_saveStepFailed = true;
				C_Exception.ShowException(e, true);
			}
		}

		#endregion

		#region Commands
		private void checkBoxOutgoingAuthentication_CheckedChanged(object sender, System.EventArgs e)
		{
			// The authentication fields can be edited only while outgoing authentication is
			// checked.
			panelOutgoingAuthentication.Enabled = checkBoxOutgoingAuthentication.Checked;
		}

		private void buttonPassword_Click(object sender, EventArgs e)
		{
			I_FormUtils.ShowForm(formTypeIndex.PasswordChange, formOpenState.Edit, this);
		}

		private void buttonSetOfUsers_Click(object sender, System.EventArgs e)
		{
			// Users without the SetUsersEnabled right get the restriction dialog instead of the
			// user list.
			if (Program.Options.UserRights.SetUsersEnabled)
			{
				I_FormUtils.ShowForm(formTypeIndex.User, formOpenState.Browse, this);
			}
			else
			{
				FormUserRestriction.ShowFormDialog();
			}
		}

		private void buttonSpamControlSetting_Click(object sender, EventArgs e)
		{
			// Focus na patricne tlacitko (kvuli zobrazeni nastaveni spamu)
			var selectedBtn = sender as Button;
			if (selectedBtn != null)
			{
				selectedBtn.Focus();
			}
			I_FormUtils.ShowForm(formTypeIndex.SpamSetting, formOpenState.Browse, this);
		}

		// Pop3/IMAP Incoming mail server
		#region buttonIncServerAdd
		private void buttonIncServerAdd_Click(object sender, System.EventArgs e)
		{
			AddIncServer();
		}

		private void AddIncServer()
		{
			// Creates the new account row through the main form's AddingNew handler before the
			// POP3/IMAP form opens in insert mode.
			Program.FormMain.bindingSourceAccount_AddingNew(Program.FormMain.bindingSourceAccount, new System.ComponentModel.AddingNewEventArgs());
			I_FormUtils.ShowForm(formTypeIndex.SettingPOP3IMAP, formOpenState.Insert, this);
		}
		#endregion

		#region buttonIncServerEdit
		private void buttonIncServerEdit_Click(object sender, System.EventArgs e)
		{
			EditIncServer();
		}

		private void EditIncServer()
		{
			// Without a current account row nothing opens.
			if (Program.FormMain.bindingSourceAccount.Current != null)
			{
				I_FormUtils.ShowForm(formTypeIndex.SettingPOP3IMAP, formOpenState.Edit, this);
			}
		}
		#endregion

		#region open
		private void FormSetting_Load(object sender, System.EventArgs e)
		{
			// The stored window options, the program options and the HTML compatibility settings
			// are loaded in this order, and _enableChanges is set only after all three have
			// finished.
			LoadConfig();
			LoadOptions();
			LoadHtmlCompatibility();
			_enableChanges = true;
		}
		#endregion

		#region buttonServerDelete
		private void buttonIncServerDelete_Click(object sender, System.EventArgs e)
		{
			DeleteIncServer();
		}

		private void DeleteIncServer()
		{
			// The account row is removed only after the user answers Yes; any error while removing
			// it is shown.
			if (I_MessageBox.Show(this, Properties.Resources.DeleteAccount, Properties.Resources.DeleteAccountTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
			{
				try
				{
					if (Program.FormMain.bindingSourceAccount.Current != null)
					{
						Program.FormMain.bindingSourceAccount.RemoveCurrent();
					}
				}
				catch (Exception exception)
				{
					C_Exception.ShowException(exception, true);
				}
			}

		}
		#endregion

		/// <summary>
		/// Testovani POP3/IMAP serveru
		/// </summary>
		private void buttonIncServerTest_Click(object sender, System.EventArgs e)
		{
			try
			{
				this.Cursor = Cursors.WaitCursor;
				// Commits the current edit so the test uses the values just typed into the account
				// row.
				Program.FormMain.bindingSourceAccount.EndEdit();

				if (Program.FormMain.bindingSourceAccount.Current != null)
				{
					// If the current item is not a DataRowView, rowView is null and reading Row
					// throws; the catch below shows the error.
					System.Data.DataRowView rowView = Program.FormMain.bindingSourceAccount.Current as System.Data.DataRowView;
					// Builds a temporary inbox folder around a new account object. LoadFromRow
					// then fills it from the account row, and the connection test runs on the
					// account it holds.
					var folder = new EasyEmailClient.C_Folder(new EasyEmailClient.C_Account(), null, 0, 0, "inbox", "inbox", '/', (new string[] { }));
					SoldeDex.C_FolderTable.LoadFromRow(folder, rowView.Row);
					SoldeDex.C_EmailRead.TestConnection(folder.Account, true);
				}
			}
			catch (Exception exception)
			{
				C_Exception.ShowException(exception, true);
			}
			finally
			{
				// Resets the cursor whether the test passed, failed or threw.
				this.Cursor = Cursors.Default;
			}
		}

		private void dataGridViewAccount_CellDoubleClick(object sender, System.Windows.Forms.DataGridViewCellEventArgs e)
		{
			EditIncServer();
		}

		private void buttonChoice_Click(object sender, EventArgs e)
		{
			ChoiceSettingGroup(sender);
		}

		public void ChoiceSettingGroup(object sender)
		{
			// Maps the pressed button to a settings group. SMTP and POP/IMAP need the
			// ChangingServerSettings right; without it the restriction dialog is shown and the
			// group does not change. A sender that matches no button changes nothing.
			if (sender == buttonSMTPSetting)
			{
				if (!Program.Options.UserRights.ChangingServerSettings)
				{
					FormUserRestriction.ShowFormDialog();
					return;
				}

				SelectedSettingGroup = settingGroup.SMTPSetting;
			}
			else
			if (sender == buttonPopImapSetting)
			{
				if (!Program.Options.UserRights.ChangingServerSettings)
				{
					FormUserRestriction.ShowFormDialog();
					return;
				}

				SelectedSettingGroup = settingGroup.PopImapSetting;
			}
			else
			if (sender == buttonAutoImport)
			{
				SelectedSettingGroup = settingGroup.AutoImport;
			}
			else
			if (sender == buttonUserSetting)
			{
				// For the four MassMailer application types, user settings opens the limitations
				// dialog instead of switching the group.
				switch (C_Data.ApplicationType)
				{
					case C_Data.ApplicationTypeEnum.MassMailer:
					case C_Data.ApplicationTypeEnum.MassMailerNeverRun:
					case C_Data.ApplicationTypeEnum.MassMailerNotVerified:
					case C_Data.ApplicationTypeEnum.MassMailerNotExpired:
						FormLimitations form = new FormLimitations();
						form.ShowDialog(this);
						break;
					default:
						SelectedSettingGroup = settingGroup.UserSetting;
						break;
				}
			}
			else
			if (sender == buttonWordSetting)
			{
				SelectedSettingGroup = settingGroup.WordSetting;
			}
			else
			if (sender == this.buttonWebGenerator)
			{
				SelectedSettingGroup = settingGroup.ToolsSetting;
			}
			else
			if (sender == this.buttonBasicSetting)
			{
				SelectedSettingGroup = settingGroup.BasicSetting;
			}
			else
			if (sender == this.buttonBackupRestoreSetting)
			{
				SelectedSettingGroup = settingGroup.BackupRestoreSetting;
			}
			else
			if (sender == this.buttonSpamControl)
			{
				SelectedSettingGroup = settingGroup.Tools;
			}
			else
			if (sender == buttonLicense)
			{
				SelectedSettingGroup = settingGroup.Licence;
			}
		}

		private void buttonExportTemplates_Click(object sender, EventArgs e)
		{
			try
			{
				this.Cursor = Cursors.WaitCursor;
				C_XmlDbTemplate cxml = new C_XmlDbTemplate(Program.DataModul.DbConnection);
				// Exports the template tables into the DbTemplates folder under the data path,
				// then opens that folder in the shell.
				cxml.ExportToXmlTables(C_Data.DataPath + @"\DbTemplates");
				System.Diagnostics.Process.Start(C_Data.DataPath + @"\DbTemplates");
			}
			catch (Exception exception)
			{
				C_Exception.ShowException(exception, true);
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
		}

		private void buttonImportFromXml_Click(object sender, EventArgs e)
		{
			try
			{
				this.Cursor = Cursors.WaitCursor;
				C_XmlDbTemplate cxml = new C_XmlDbTemplate(Program.DataModul.DbConnection);
				cxml.ImportFromXmlTables(C_Data.DataPath + @"\DbTemplates", true);
			}
			catch (Exception exception)
			{
				C_Exception.ShowException(exception, true);
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
		}
		#endregion

		#region buttonWord
		private void buttonWord_Click(object sender, EventArgs e)
		{
			ChoiceSettingGroup(sender);
		}
		#endregion

		#region buttonAdd
		private void buttonAddWord_Click(object sender, EventArgs e)
		{
			CommandWordAdd();
		}

		private void CommandWordAdd()
		{
			try
			{
				// The new word row is created first, and the edit form then opens with it as the
				// current row.
				_bindingSourceWord_AddingNew(_bindingSourceWord, new System.ComponentModel.AddingNewEventArgs());
				FormCommandWordsEdit formWords = (FormCommandWordsEdit)I_FormUtils.ShowForm(formTypeIndex.CommandWordEdit, formOpenState.Edit, this);
				// Replaces the begin text that the position handler split from the new row with
				// the whole default unsubscribe text.
				_textWordBegin = Properties.Resources.WordDefaultUnsubscribe;
				formWords.FormClosed += new FormClosedEventHandler(formWords_FormClosed);
			}
			catch (Exception exception)
			{
				C_Exception.ShowException(exception, true);
			}
		}

		private void formWords_FormClosed(object sender, FormClosedEventArgs e)
		{
			try
			{
				FormCommandWordsEdit formWords = (FormCommandWordsEdit)sender;
				// Only an OK result writes the word table; after the save the bindings are reset.
				if (formWords != null && formWords.DialogResult == DialogResult.OK)
				{
					SaveWord();
					// Mono's DataView reports the committed new row as added a second time, and the grid shows a
					// blank row for it until the bindings are reset.
					_bindingSourceWord.ResetBindings(false);
				}
			}
			catch (Exception exception)
			{
				C_Exception.ShowException(exception, true);
			}
		}
		#endregion

		#region buttonDelete
		private void buttonDeleteWord_Click(object sender, EventArgs e)
		{
			CommandWordDelete();
		}

		private void CommandWordDelete()
		{
			// Deletion follows the delete button's enabled state, which the position handler
			// allows only for an unlocked word.
			if (buttonDeleteWord.Enabled)
			{
				try
				{
					if (_bindingSourceWord.Current != null)
					{
						if (I_MessageBox.Show(this, Properties.Resources.WordDelete, Properties.Resources.WordDeleteTitle, MessageBoxButtons.YesNo) == DialogResult.Yes)
						{
							_bindingSourceWord.RemoveCurrent();
							// Called directly so the selection, the split subject text and the
							// buttons are updated for whichever row becomes current after the
							// removal.
							_bindingSourceWord_PositionChanged(this, new EventArgs());
						}
					}
				}
				catch
				{ }
			}
		}
		#endregion

		#region buttonOk (save)
		public void SaveWord()
		{
			try
			{
				// Commits the grid, then the binding source, so the last edit is in _tabWord
				// before it is scanned.
				i_DataGridViewWord.EndEdit();
				_bindingSourceWord.EndEdit();
				foreach (System.Data.DataRow row in _tabWord.Rows)
				{
					// Only added or modified rows are touched, so deleted rows are not read. An
					// empty subscriber list value becomes DBNull. Column lookup by name falls back
					// to a case-insensitive match, so this name reaches the same column as
					// Word_SubscriberList_GUIN.
					if ((row.RowState == System.Data.DataRowState.Added || row.RowState == System.Data.DataRowState.Modified) && string.IsNullOrEmpty(Global_FunLib.GetFieldValueString(row, "Word_SubscriberList_Guin")))
					{
						row["Word_SubscriberList_Guin"] = DBNull.Value;
					}
				}

				Program.DataModul.Update(_tabWord);
			}
			catch (Exception exception)
			{
				_saveStepFailed = true;
				C_Exception.ShowException(exception, true);
			}
		}

		public void SaveAutoImport()
		{
			try
			{
				// The grid edit is committed, then the binding source, so the table holds the
				// latest values when Save runs.
				i_DataGridViewAutoImport.EndEdit();
				_dataModulAutoImport.BindingSourceAutoImport.EndEdit();
				_dataModulAutoImport.Save(_dataModulAutoImport.DataTableAutoImport);
			}
			catch (Exception exception)
			{
				_saveStepFailed = true;
				C_Exception.ShowException(exception, true);
			}
		}

		private void i_DataGridViewWord_DataError(object sender, DataGridViewDataErrorEventArgs e)
		{
		}

		private void i_DataGridViewWord_RowEnter(object sender, DataGridViewCellEventArgs e)
		{
			try
			{
				// Grid row events can report indexes outside the row range, so those are skipped.
				if (e.RowIndex >= 0 && e.RowIndex < i_DataGridViewWord.Rows.Count)
				{
					DataGridViewRow row = i_DataGridViewWord.Rows[e.RowIndex];
					System.Data.DataRowView rowView = null;
					try
					{
						rowView = row.DataBoundItem as System.Data.DataRowView;
					}
					catch
					{
						return;
					} // zajistí, aby se to nespustilo pro nový řádek = System.Windows.Forms.CurrencyManager.CurrentChanged with no current item.
					if (rowView != null && row != null)
					{
						bool unlocked = false;
						try
						{
							// The row is editable only when Word_Unlocked converts to true; a
							// missing or unconvertible value makes it read-only.
							unlocked = Convert.ToBoolean(rowView["Word_Unlocked"]);
						}
						catch
						{ unlocked = false; }
						row.ReadOnly = !unlocked;
					}
				}
			}
			catch { }
		}


		/// <summary>
		/// Switches the selected word between locked and unlocked. Unlocking needs an OK on the
		/// warning message, while locking needs no confirmation. The buttons and their text are
		/// updated to match, just as the position handler would set them.
		/// </summary>
		private void buttonUnlock_Click(object sender, EventArgs e)
		{
			if (_selectedWordRowView != null)
			{
				bool enabled = false;
				try
				{
					enabled = Convert.ToBoolean(_selectedWordRowView["Word_Unlocked"]);
				}
				catch
				{ enabled = false; }
				if (!enabled)
				{
					if (I_MessageBox.Show(this, Properties.Resources.WordUnlockWarning) == DialogResult.OK)
					{
						_selectedWordRowView["Word_Unlocked"] = true;
						// Commits the change so the bound grid and the table see the new lock
						// state.
						_bindingSourceWord.EndEdit();
						buttonUnlock.Text = Properties.Resources.WordLockButton;
						this.buttonDeleteWord.Enabled = true;
						this.buttonEditWord.Enabled = true;
					}
				}
				else
				{
					_selectedWordRowView["Word_Unlocked"] = false;
					_bindingSourceWord.EndEdit();
					buttonUnlock.Text = Properties.Resources.WordUnlockButton;
					this.buttonDeleteWord.Enabled = false;
					this.buttonEditWord.Enabled = false;
				}
			}
		}
		#endregion

		#region Database
		private void buttonCreateDb_Click(object sender, EventArgs e)
		{
			try
			{
				// The relative path is resolved against the process's current working directory.
				string sqlScript = System.IO.File.ReadAllText("App_Data\\Sql\\CreateDb.sql");
				C_DataModul.ExecuteNonQueryMsSqlScript(Program.DataModul.DbConnection, sqlScript);
			}
			catch (Exception exception)
			{
				C_Exception.ShowException(exception, true);
			}
		}
		#endregion

		#region buttonPageGenerator
		private void buttonPageGenerator_Click(object sender, EventArgs e)
		{
			I_FormUtils.ShowForm(formTypeIndex.WebPageGener, formOpenState.Browse, this);
		}
		#endregion

		private void buttonImportFactory_Click(object sender, EventArgs e)
		{

			try
			{
				this.Cursor = Cursors.WaitCursor;
				// No catch here: after the cursor is reset in finally, an import error leaves this
				// handler. When the import succeeds, the main form's script bindings are rebuilt.
				C_DataModul.ImportFactorySettings(Program.DataModul.DbConnection);
				Program.FormMain.DataBindScript();
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
		}

		#region buttonBackup
		private void buttonBackup_Click(object sender, EventArgs e)
		{
			StartBackUp(textBoxBackupPath.Text);
		}

		/// <summary>
		/// Resolves the backup file path, lets the MassMailer application types confirm it in a
		/// save dialog, then removes orphaned sent-message rows and starts the database backup.
		/// </summary>
		private void StartBackUp(string backupPath = "")
		{
			// Clears the progress output from any earlier backup or restore.
			textBoxBackupOutput.Text = "";
			// pouzije se v pripade, kdyz neprisel argument funkce - path
			if (string.IsNullOrEmpty(backupPath))
			{
				if (C_Data.DatabaseType == C_DataModul.DatabaseTypeEnum.Firebird)
				{
					// The stored BackupPath is used first; without it the default file name
					// depends on the database type.
					backupPath = C_Functions.GetUserValueString("BackupPath", C_Data.DataPath + @"\Backup\SenderMaticFbBackup.FBK");
				}
				else
				{
					backupPath = C_Functions.GetUserValueString("BackupPath", C_Data.DataPath + @"\Backup\SenderMaticBackup.BAK");
				}
			}
			switch (C_Data.ApplicationType)
			{
				case C_Data.ApplicationTypeEnum.MassMailer:
				case C_Data.ApplicationTypeEnum.MassMailerNeverRun:
				case C_Data.ApplicationTypeEnum.MassMailerNotVerified:
				case C_Data.ApplicationTypeEnum.MassMailerNotExpired:
					saveFileDialog.FileName = System.IO.Path.GetFileName(backupPath);
					saveFileDialog.InitialDirectory = System.IO.Path.GetDirectoryName(backupPath);
					// Cancelling the dialog returns before the cursor changes or the database is
					// touched.
					if (saveFileDialog.ShowDialog() == DialogResult.OK)
					{
						backupPath = saveFileDialog.FileName;
					}
					else
					{
						return;
					}
					break;
				default:
					break;
			}

			this.Cursor = Cursors.WaitCursor;

			try

			{
				labelBackupWait.Text = Properties.Resources.DatabaseCleaning;
				labelBackupWait.Update();
				// The cleanup runs on a cloned connection, while the backup itself is called with
				// the main connection.
				System.Data.Common.DbConnection connection = C_DataModul.CloneDbConnection(Program.DataModul.DbConnection, 6000);
				try
				{
					// nejprve smažeme záznamy v tabulce table_sentmessage, které ukazují na neexistující kampaň
					try
					{
						// Removes sent-message rows whose campaign no longer exists in
						// table_campaign.
						string sqlConsistency = "Delete From table_sentmessage Where SentM_Campaign_GUIN not in (select Camp_Guin From table_campaign)";
						if (connection.State != System.Data.ConnectionState.Open)
						{
							connection.Open();
						}

						using (System.Data.Common.DbCommand cmd = TalsaNix.C_DataModul.CreateDbCommand(sqlConsistency, connection))
						{
							cmd.ExecuteNonQuery();
						}
					}
					catch (Exception exception)
					{
						// A cleanup failure is shown, but the backup still goes ahead.
						C_Exception.ShowException(exception, true);
					}

					labelBackupWait.Text = Properties.Resources.BackupMessage;
					labelBackupWait.Update();
					// Creates the target folder if it is missing; an existing folder is left as it
					// is.
					System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(backupPath));

					// Removing the handler before adding it leaves exactly one subscription on the
					// static event, however many backups this window runs.
					C_DataModul.OnBackup -= new EventHandler<FirebirdSql.Data.Services.ServiceOutputEventArgs>(C_DataModul_OnBackup);
					C_DataModul.OnBackup += new EventHandler<FirebirdSql.Data.Services.ServiceOutputEventArgs>(C_DataModul_OnBackup);

					C_DataModul.BackupDatabase(Program.DataModul.DbConnection, backupPath);

				} //try

				catch (Exception exception)
				{
					throw exception;
				}

				finally
				{
					// na konci
					try
					{
						// The cloned connection is closed whether the backup succeeded or not; an
						// error while closing is ignored.
						connection.Close();
					}
					catch { }
				}
			}
			catch (Exception exception)
			{
				C_Exception.ShowException(exception, true);
			}
			finally
			{
				// Clears the status label and the wait cursor on every path after the dialog step.
				labelBackupWait.Text = null;
				this.Cursor = Cursors.Default;
			}
		}

		private void C_DataModul_OnBackup(object sender, FirebirdSql.Data.Services.ServiceOutputEventArgs e)
		{
			try
			{
				// The static event can outlive this window, so a disposed form is skipped.
				if (!this.IsDisposed)
				{
					textBoxBackupOutput.AppendText(e.Message + "\r\n");
				}
			}
			catch { }
		}

		private void C_DataModul_OnRestore(object sender, FirebirdSql.Data.Services.ServiceOutputEventArgs e)
		{
			try
			{
				if (!this.IsDisposed)
				{
					textBoxBackupOutput.AppendText(e.Message + "\r\n");
				}
			}
			catch { }
		}

		private void buttonBackupBrowse_Click(object sender, EventArgs e)
		{
			// Opens the dialog at the file and folder currently typed in the path box.
			saveFileDialog.FileName = System.IO.Path.GetFileName(textBoxBackupPath.Text);
			saveFileDialog.InitialDirectory = System.IO.Path.GetDirectoryName(textBoxBackupPath.Text);

			if (saveFileDialog.ShowDialog() == DialogResult.OK)
			{
				textBoxBackupPath.Text = saveFileDialog.FileName;
			}
		}

		private void buttonBackupRestore_Click(object sender, EventArgs e)
		{
			ChoiceSettingGroup(sender);
		}

		private void buttonRestore_Click(object sender, EventArgs e)
		{
			StartRestore(textBoxBackupPath.Text);
		}

		/// <param name="restorePath">
		///		- naplní se v pripade, že je obnova spuštěna z hlaví obrazovky mimo tab MailerDataBase
		/// </param>
		private void StartRestore(string restorePath = "")
		{
			this.Cursor = Cursors.WaitCursor;
			this.Update();
			try
			{
				textBoxBackupOutput.Text = "";

				// pouzije se v pripade, kdyz neprisel argument funkce - path
				if (string.IsNullOrEmpty(restorePath))
				{
					if (C_Data.DatabaseType == C_DataModul.DatabaseTypeEnum.Firebird)
					{
						restorePath = C_Functions.GetUserValueString("BackupPath", C_Data.DataPath + @"\Backup\SenderMaticFbBackup.FBK");
					}
					else
					{
						restorePath = C_Functions.GetUserValueString("BackupPath", C_Data.DataPath + @"\Backup\SenderMaticBackup.BAK");
					}
				}

				// The dialog starts at the resolved path, which comes from the argument, the
				// stored BackupPath or the default for the database type.
				openFileDialog.FileName = System.IO.Path.GetFileName(restorePath);
				openFileDialog.InitialDirectory = System.IO.Path.GetDirectoryName(restorePath);
				// The file filter follows the database type; MsSqlCompact and any other type keep
				// the dialog's existing filter.
				switch (C_Data.DatabaseType)
				{
					case C_DataModul.DatabaseTypeEnum.MsSqlServer:
						openFileDialog.Filter = Properties.Resources.BackupFilterMsSql;
						break;
					case C_DataModul.DatabaseTypeEnum.MsSqlCompact:
						break;
					case C_DataModul.DatabaseTypeEnum.Firebird:
						openFileDialog.Filter = Properties.Resources.BackupFilterFirebird;
						break;
					default:
						break;
				}
				if (openFileDialog.ShowDialog() == DialogResult.OK)
				{
					this.Cursor = Cursors.WaitCursor;
					labelBackupWait.Text = Properties.Resources.BackupMessage;
					labelBackupWait.Update();
					try
					{
						// Removing the handler before adding it leaves exactly one subscription on
						// the static restore event.
						C_DataModul.OnRestore -= new EventHandler<FirebirdSql.Data.Services.ServiceOutputEventArgs>(C_DataModul_OnRestore);
						C_DataModul.OnRestore += new EventHandler<FirebirdSql.Data.Services.ServiceOutputEventArgs>(C_DataModul_OnRestore);
						// The automatic import list's connection is this window's own; its next
						// load opens it again.
						_dataModulAutoImport?.DbConnection?.Close();
						// A result of zero or more is treated as success: the startup state
						// becomes OK and the database tables are checked against the expected
						// version. A negative result marks the connection as bad.
						if (C_DataModul.RestoreDatabase(Program.DataModul.DbConnection, openFileDialog.FileName, null, C_Data.DatabaseName) >= 0)
						{
							Program.AfterStartStateActual = Program.AfterStartState.OK;

							// check & upgrade Db tables
							I_FormUtils.topForm.CheckDBVersion();
						}
						else
						{
							Program.AfterStartStateActual = Program.AfterStartState.BadConnection;
						}
					}
					catch (Exception exception)
					{
						C_Exception.ShowException(exception, true);
					}
					finally
					{
						labelBackupWait.Text = null;
						this.Cursor = Cursors.Default;
					}
				}
			}
			finally
			{
				// Resets the cursor even when the dialog never opened or a step before it threw.
				this.Cursor = Cursors.Default;
			}
		}


		/// <summary>
		/// Uloží nastavení automatických záloh
		/// </summary>
		private void SaveBackupSettings()
		{
			try
			{
				// BackupPath is also the path that backup and restore fall back to when they get
				// no argument.
				C_Functions.SetUserValue("BackupPath", textBoxBackupPath.Text);
				Program.Options.AutoBackup.BackupLimit = (int)numericUpDownBackupLimit.Value;
				Program.Options.AutoBackup.DeleteOld = checkBoxBackupLimit.Checked;
				Program.Options.AutoBackup.OnePerDay = checkBoxBackupDay.Checked;
				Program.Options.AutoBackup.ShowQuestion = checkBoxAutoBackupQuestion.Checked;
				Program.Options.AutoBackup.Enabled = checkBoxAutoBackup.Checked;
				// Persists the auto-backup values after every field has been copied from the
				// controls.
				Program.Options.SaveAutobackup();
			}
			catch (Exception exception)
			{
				_saveStepFailed = true;
				C_Exception.ShowException(exception, true);
			}
		}

		/// <summary>
		/// Otevře cestu k záloze
		/// </summary>
		private void buttonFolder_Click(object sender, EventArgs e)
		{
			try
			{
				// Opens the folder of the typed backup path in the shell; an empty or invalid path
				// is ignored.
				System.Diagnostics.Process.Start(System.IO.Path.GetDirectoryName(textBoxBackupPath.Text));
			}
			catch
			{ }
		}
		#endregion

		private void checkBoxOutgoingSsl_CheckedChanged(object sender, EventArgs e)
		{
			try
			{
				// The SSL mode label and its combo box are shown only while SSL is checked.
				labelSslMode.Visible = checkBoxOutgoingSsl.Checked;
				comboBoxSslOption.Visible = labelSslMode.Visible;
			}
			catch
			{ }
			// Runs outside the try, so the port warning is refreshed even if toggling visibility
			// fails.
			ShowPortWarning();
		}
	}
}
