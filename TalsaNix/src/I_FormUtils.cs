/*
 * Runs the application's single-window navigation: agenda forms are built by type, embedded
 * borderless into the main form's panelMain, and tracked in openFormsOrder, a stack whose last
 * record is the form on screen. ShowForm and ShowCreatedForm push a record holding the form, its
 * open state, its agenda type, its parent and the parent's focused control. CloseForm pops that
 * record, restores focus on the form below and refreshes the top buttons, the metro panel and the
 * breadcrumb text. The Statistics and IEBrowser forms are created once, cached in static fields,
 * and afterwards only hidden and shown again. A full-window wait overlay covers the main form
 * while a form opens. Progress display, control colouring and the start-up availability check also
 * act on the shared topForm, which must be assigned before any of these methods run.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

using TalsaNix.Properties;

namespace TalsaNix
{
    /// <summary>
    /// Static helper; all of its state is static, so the whole application shares one form stack
    /// and one main window reference.
    /// </summary>
    class I_FormUtils
    {
        /// <summary>
        /// The current loading overlay; ShowWaitForm replaces it on each call and CloseWaitForm
        /// closes and disposes it.
        /// </summary>
        private static I_Form waitForm = null;
        /// <summary>
        /// Cached FormIEBrowser instance; after the first open it is reused and re-prepared instead
        /// of recreated, and CloseForm only hides it.
        /// </summary>
        private static I_Form wbFormImport = null;
        /// <summary>
        /// Cached FormStatistics instance, reused in the same way; on reuse ShowFormFirstCall is
        /// skipped.
        /// </summary>
        private static I_Form wbFormStatistic = null;

        /// <summary>
        /// One entry of openFormsOrder; stored boxed in an ArrayList, so each cast back out yields
        /// a copy, and the code only reads entries after adding them.
        /// </summary>
        private struct OpenFormStruct
        {
            public I_Form OpenForm;
            public formOpenState OpenFormState;
            /// <summary>
            /// The agenda type is compared against the requested type to block reopening the form
            /// already on top, and MetroAndTopPanelRefresh uses it to choose the top buttons.
            /// </summary>
            public formTypeIndex OpenFormAgendaType; //pro opětovné zpracování addresList, pokud má být editovaná skupina addres
            public I_Form ParentForm;
            /// <summary>
            /// The control that had focus in the parent when this form opened; CloseForm puts focus
            /// back on it when this entry is popped.
            /// </summary>
            public Control ParentActiveControl;
        }

        /// <summary>
        /// Host window; its panelMain receives embedded forms, and its panels, progress widget and
        /// ColorLine are used throughout.
        /// </summary>
        public static FormMain topForm;

        public static long lastViewAddressListGuin = 0;
        public static C_DataModulSubscriber.SubscribersViewType lastStateAddressListType = C_DataModulSubscriber.SubscribersViewType.SubscribedAddresses; //pro zobrazení zvoleného stavu addres

        /// <summary>
        /// Stack of open embedded forms: index 0 is the root agenda form, the last index is the
        /// visible form, and Count - 2 is the form CloseForm returns to.
        /// </summary>
        public static ArrayList openFormsOrder = new ArrayList();

        /// <summary>
        /// Maps an agenda type to a new, not yet shown form instance; any value without a case,
        /// such as None, returns null.
        /// </summary>
        public static I_Form CreateForm(formTypeIndex formAgendaName)
        {
            I_Form newControl = null;
            switch (formAgendaName)
            {
                case formTypeIndex.Campaign:
                    newControl = new FormCampaign();
                    break;
                case formTypeIndex.CampaignEdit:
                    newControl = new FormCampaignEdit();
                    break;
                case formTypeIndex.CampaignGroup:
                    newControl = new FormCampaignGroup();
                    break;
                case formTypeIndex.CampaignGroupEdit:
                    newControl = new FormCampaignGroupEdit();
                    break;
                case formTypeIndex.CampaignAdrPrev:
                    newControl = new FormCampaignAddressPrev();
                    break;
                case formTypeIndex.CampaignRunning:
                    newControl = new FormCampaignRunning();
                    break;
                case formTypeIndex.CampaignStart:
                    // FormCampaignStart is the only form here built with a constructor argument;
                    // null is passed.
                    newControl = new FormCampaignStart(null);
                    break;
                case formTypeIndex.AddressList:
                    newControl = new FormAddressList();
                    break;
                case formTypeIndex.AddressListEdit:
                    newControl = new FormAddressListEdit();
                    break;
                case formTypeIndex.Address:
                    newControl = new FormAddress();
                    break;
                case formTypeIndex.AddressEdit:
                    newControl = new FormAddressEdit();
                    break;
                case formTypeIndex.Setting:
                    newControl = new FormSetting();
                    break;
                case formTypeIndex.ScriptSetting:
                    newControl = new FormScriptSetting();
                    break;
                case formTypeIndex.Statistics:
                    newControl = new FormStatistics();
                    break;
                case formTypeIndex.User:
                    newControl = new FormUser();
                    break;
                case formTypeIndex.UserEdit:
                    newControl = new FormUserEdit();
                    break;
                case formTypeIndex.PasswordChange:
                    newControl = new FormPassword();
                    break;
                case formTypeIndex.Import:
                    newControl = new FormImport();
                    break;
                case formTypeIndex.BlockList:
                    newControl = new FormBlockList();
                    break;
                case formTypeIndex.BlockListEdit:
                    newControl = new FormBlockListEdit();
                    break;
                case formTypeIndex.BackUp:
                    newControl = new FormBackup();
                    break;
                case formTypeIndex.SettingsAutoImport:
                    newControl = new FormAutoImport();
                    break;
                case formTypeIndex.SettingPOP3IMAP:
                    newControl = new FormSettingPop3Imap();
                    break;
                case formTypeIndex.Export:
                    newControl = new FormExport();
                    break;
                case formTypeIndex.EmailReader:
                    newControl = new FormEmailReader();
                    break;
                case formTypeIndex.EmailReaderInfo:
                    newControl = new FormEmailReaderInfo();
                    break;
                case formTypeIndex.Log:
                    newControl = new FormLog();
                    break;
                case formTypeIndex.SendingReport:
                    newControl = new FormSendingReport();
                    break;
                case formTypeIndex.WebPageGener:
                    newControl = new FormWebPageGenerator();
                    break;
                case formTypeIndex.DBConnection:
                    newControl = new FormDBConnectionFirebird();
                    break;
                case formTypeIndex.GoogleAnalytics:
                    newControl = new FormGoogleAnalytics();
                    break;
                case formTypeIndex.Scheduler:
                    newControl = new FormScheduler();
                    break;
                case formTypeIndex.BlockListExport:
                    newControl = new FormBlockListExport();
                    break;
                case formTypeIndex.IEBrowser:
                    newControl = new FormIEBrowser();
                    break;
                case formTypeIndex.AddressReturned:
                    newControl = new FormAddressReturned();
                    break;
                case formTypeIndex.SpamSetting:
                    newControl = new FormSpamSetting();
                    break;
                case formTypeIndex.CommandWordEdit:
                    newControl = new FormCommandWordsEdit();
                    break;
                case formTypeIndex.CampaignMoveGroup:
                    newControl = new FormCampaignMoveGroup();
                    break;
                case formTypeIndex.AddressMassChange:
                    newControl = new FormAddressMassChange();
                    break;
                case formTypeIndex.FormUnsubscribed:
                    newControl = new FormUnsubscribed();
                    break;
                case formTypeIndex.FormUnsubscribeAdd:
                    newControl = new FormUnsubscribeAdd();
                    break;
            }
            return newControl;
        }

        /// <summary>
        /// Opens the form as a sizable dialog centred on its parent.
        /// </summary>
        public static DialogResult ShowModalForm(formTypeIndex formTypeName)
        {
            return ShowModalForm(formTypeName, FormBorderStyle.Sizable);
        }

        /// <summary>
        /// Same as the overload below with CenterParent as the start position.
        /// </summary>
        public static DialogResult ShowModalForm(formTypeIndex formTypeName, FormBorderStyle borderStyle)
        {
            return ShowModalForm(formTypeName, borderStyle, FormStartPosition.CenterParent);
        }

        /// <summary>
        /// An existingForm is shown as given, without changing its border, start position or
        /// minimize box; only a newly created form gets these settings. Both show hooks run before
        /// ShowDialog blocks, and the dialog is owned by topForm. On any exception the error is
        /// reported and DialogResult.None is returned, so callers cannot tell a failure apart from
        /// a dialog closed without a result.
        /// </summary>
        public static DialogResult ShowModalForm(formTypeIndex formTypeName, FormBorderStyle borderStyle, FormStartPosition startPosition, I_Form existingForm = null)
        {
            DialogResult result = DialogResult.None;
            try
            {
                I_Form modalForm = existingForm;

                if (modalForm == null)
                {
                    modalForm = CreateForm(formTypeName);
                    // Only newly created dialogs lose the minimize button.
                    modalForm.MinimizeBox = false;

                    modalForm.FormBorderStyle = borderStyle;
                    modalForm.StartPosition = startPosition;
                }

                // ShowFormFirstCall followed by ShowFormCall is the same hook order the embedded
                // path uses for a new form.
                modalForm.ShowFormFirstCall(modalForm);
                modalForm.ShowFormCall(modalForm);

                result = modalForm.ShowDialog(topForm);
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
            return result;
        }

        /// <summary>
        /// Checks the user's right to edit settings before anything is built; without it a
        /// restriction dialog is shown and null is returned. Otherwise the settings form is stacked
        /// on top of formParent in Browse state with the requested group preselected.
        /// </summary>
        public static Form ShowSettingForm(I_Form formParent, settingGroup settingGroupChoice = settingGroup.BasicSetting)
        {
            if (Program.Options.UserRights.SettingsEditEnabled == false)
            {
                FormUserRestriction.ShowFormDialog();
                return null;
            }
            return ShowForm(formTypeIndex.Setting, formOpenState.Browse, formParent, settingGroupChoice);
        }

        /// <summary>
        /// Used to switch agenda: the current top form is closed first, with the metro panel kept
        /// hidden, and the new form is opened with no parent. Only the topmost form is closed, so
        /// forms below it stay on the stack.
        /// </summary>
        public static Form ShowForm(formTypeIndex formTypeName)
        {
            CloseFormBeforeOpenNewForm();
            return ShowForm(formTypeName, formOpenState.Browse, null);
        }

        /// <summary>
        /// Opens the form as a child of formParent without closing anything; no settings group is
        /// preselected.
        /// </summary>
        public static Form ShowForm(formTypeIndex formTypeName, formOpenState formOState, I_Form formParent)
        {
            return ShowForm(formTypeName, formOState, formParent, settingGroup.NullSetting);
        }

        /// <summary>
        /// Central open routine. It refuses while a database upgrade runs and returns the existing
        /// top form if the same agenda type is requested again. Otherwise it reuses a cached
        /// browser form or creates a new one, embeds it filling panelMain, pushes its record, runs
        /// the show hooks and updates the breadcrumb. Null is returned when the upgrade blocks the
        /// open; after a failure the reference that was built, possibly null, is returned after
        /// cleanup.
        /// </summary>
        public static Form ShowForm(formTypeIndex formTypeName, formOpenState formOState, I_Form formParent, settingGroup settingGroupChoice)
        {
            I_Form newForm = null;

            // Stays true only for freshly created forms, so ShowFormFirstCall runs once per
            // instance while ShowFormCall runs on every show.
            bool fromFirstCall = true;
            try
            {
                // The finally block restores the default cursor on every exit path, including the
                // early returns.
                Cursor.Current = Cursors.WaitCursor;

                if (topForm.UpgradeInProgress)
                {
                    I_MessageBox.Show(Resources.UpgradeDBIsRunning, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return null;
                }

                //Otevření stejného okna je zakázáno
                try
                {
                    // Only the top entry is compared, so the same agenda type can still be opened
                    // when it sits lower in the stack. A repeat request for the top form returns
                    // that form without pushing a second record.
                    if (openFormsOrder != null && openFormsOrder.Count > 0 && ((OpenFormStruct)openFormsOrder[openFormsOrder.Count - 1]).OpenFormAgendaType == formTypeName)
                    {
                        newForm = ((OpenFormStruct)openFormsOrder[openFormsOrder.Count - 1]).OpenForm;
                        try
                        {
                            FormSetting fSetings = newForm as FormSetting;

                            if (fSetings != null)
                            {
                                // A repeated request for the settings form still switches it to
                                // the requested group.
                                fSetings.SelectedSettingGroup = settingGroupChoice;
                            }
                        }
                        catch { }
                        return newForm;
                    }
                }
                catch { }

                // The overlay appears before the form is built so the user sees the window is
                // busy; every later path, the success path and the catch, closes it again.
                ShowWaitForm();

                // Top buttons for a specific agenda are shown only when the opened form becomes
                // the root of the stack; for a child form the buttons are cleared.
                if (openFormsOrder.Count > 0)
                {
                    topForm.ShowPanelTopButtons(formTypeIndex.None);
                }
                else
                {
                    topForm.ShowPanelTopButtons(formTypeName);
                }
                // The metro panel is hidden while any embedded form is open;
                // MetroAndTopPanelRefresh shows it again once the stack is empty.
                topForm.MetroPanelVisible = false;

                // The cached Statistics form is reused and its first-call hook is not repeated.
                if (formTypeName == formTypeIndex.Statistics && wbFormStatistic != null)
                {
                    newForm = wbFormStatistic;
                    fromFirstCall = false;
                }

                // The cached browser form is reused, but PrepareAgendForm still runs with the new
                // open state so it can adapt to the caller's mode.
                if (formTypeName == formTypeIndex.IEBrowser && wbFormImport != null)
                {
                    newForm = wbFormImport;
                    (newForm as FormIEBrowser).PrepareAgendForm(formOState);
                    fromFirstCall = false;
                }

                //Pokua se nejedná o volání formuláře s WebBrowser controlem, viz. formTypeName == formTypeIndex.Statistics, tak se vytvoří formulář volaný.
                //Rsp. v případě, že se formulář má volat poprvé
                if (newForm == null)
                {
                    // A new instance is created only when no cached browser form applies; the
                    // first Statistics or IEBrowser instance is stored for later reuse.
                    newForm = CreateForm(formTypeName);
                    if (formTypeName == formTypeIndex.Statistics)
                    {
                        wbFormStatistic = newForm;
                    }
                    if (formTypeName == formTypeIndex.IEBrowser)
                    {
                        wbFormImport = newForm;
                        (newForm as FormIEBrowser).PrepareAgendForm(formOState);
                    }
                }

                // The form is hidden and made non-top-level before it is restyled and parented, so
                // it does not show as a separate window in between.
                newForm.ParentI_Form = formParent;
                newForm.TopLevel = false;
                newForm.Visible = false;

                newForm.FormBorderStyle = FormBorderStyle.None;
                newForm.Dock = DockStyle.Fill;
                newForm.FormOpenState = formOState;

                // The record is pushed before the form is shown, so the show hooks can already
                // find it through ThisFormOpenState and ThisFormParentAgenda.
                OpenFormStruct addForm = new OpenFormStruct();
                addForm.OpenForm = newForm;

                addForm.OpenFormState = formOState;
                addForm.OpenFormAgendaType = formTypeName;
                if (formParent == null)
                {
                    addForm.ParentForm = null;
                    addForm.ParentActiveControl = null;
                }
                else
                {
                    addForm.ParentForm = formParent;
                    // The parent's focused control is captured now because CloseForm restores it
                    // when this form closes.
                    addForm.ParentActiveControl = formParent.ActiveControl;
                }

                openFormsOrder.Add(addForm);

                newForm.FormBorderStyle = FormBorderStyle.None;
                newForm.Dock = DockStyle.Fill;

                // Size is set to panelMain's size as well as Dock fill, so the form starts at its
                // final size before its controls lay out.
                newForm.Size = topForm.panelMain.Size;

                if (formTypeName == formTypeIndex.Setting)
                {
                    (newForm as FormSetting).SelectedSettingGroup = settingGroupChoice;
                }

                // Adding the form to panelMain makes it a child of the main window; BringToFront
                // puts it above the forms of lower stack entries that remain in the panel.
                topForm.panelMain.Controls.Add(newForm);
                newForm.Visible = true;

                newForm.BringToFront();

                newForm.Focus();

                // The hooks run after the form is visible and focused.
                if (fromFirstCall)
                {
                    newForm.ShowFormFirstCall(newForm);
                }
                newForm.ShowFormCall(newForm);

                MainFormSetOpenFormsText();
                CloseWaitForm();
            }
            catch (Exception ex)
            {
                // Cleanup after a failed open: if a form was obtained, CloseForm pops the top
                // record and refreshes the panels; if not, only the panels are refreshed. The
                // exception is reported in the finally block, so it is shown even if the cleanup
                // itself throws.
                try
                {
                    CloseWaitForm();

                    if (newForm != null)
                    {
                        CloseForm(newForm);
                    }
                    else
                    {
                        MetroAndTopPanelRefresh(true);
                    }
                }
                finally
                {
                    C_Exception.ShowException(ex, true);
                }
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
            return newForm;
        }

        /// <summary>
        /// Same sequence as ShowForm, but for a form the caller has already constructed and
        /// possibly configured; the agenda type comes from the form's ThisFormTypeName. It does not
        /// check for a repeated request of the top form, so every call pushes a new record. When
        /// the type is Statistics or IEBrowser and a cached instance exists, the cached form is
        /// shown instead of createdForm.
        /// </summary>
        public static void ShowCreatedForm(I_Form createdForm, formOpenState formOState, I_Form formParent, settingGroup settingGroupChoice = settingGroup.NullSetting)
        {
            I_Form newForm = createdForm;
            bool fromFirstCall = true;
            formTypeIndex formTypeName = createdForm.ThisFormTypeName;
            try
            {
                Cursor.Current = Cursors.WaitCursor;

                if (topForm.UpgradeInProgress)
                {
                    I_MessageBox.Show(Resources.UpgradeDBIsRunning, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                ShowWaitForm();

                if (openFormsOrder.Count > 0)
                {
                    topForm.ShowPanelTopButtons(formTypeIndex.None);
                }
                else
                {
                    topForm.ShowPanelTopButtons(formTypeName);
                }
                topForm.MetroPanelVisible = false;

                // Here createdForm is replaced by the cached instance.
                if (formTypeName == formTypeIndex.Statistics && wbFormStatistic != null)
                {
                    newForm = wbFormStatistic;
                    fromFirstCall = false;
                }

                if (formTypeName == formTypeIndex.IEBrowser && wbFormImport != null)
                {
                    newForm = wbFormImport;
                    (newForm as FormIEBrowser).PrepareAgendForm(formOState);
                    fromFirstCall = false;
                }

                if (newForm == null)
                {
                    //Pokua se nejedná o volání formuláře s WebBrowser controlem, viz. formTypeName == formTypeIndex.Statistics, tak se vytvoří formulář volaný.
                    //Rsp. v případě, že se formulář má volat poprvé
                    newForm = CreateForm(formTypeName);
                    if (formTypeName == formTypeIndex.Statistics)
                    {
                        wbFormStatistic = newForm;
                    }
                    if (formTypeName == formTypeIndex.IEBrowser)
                    {
                        wbFormImport = newForm;
                        (newForm as FormIEBrowser).PrepareAgendForm(formOState);
                    }
                }

                newForm.ParentI_Form = formParent;
                newForm.TopLevel = false;
                newForm.Visible = false;

                newForm.FormBorderStyle = FormBorderStyle.None;
                newForm.Dock = DockStyle.Fill;
                newForm.FormOpenState = formOState;

                OpenFormStruct addForm = new OpenFormStruct();
                addForm.OpenForm = newForm;

                addForm.OpenFormState = formOState;
                addForm.OpenFormAgendaType = formTypeName;
                if (formParent == null)
                {
                    addForm.ParentForm = null;
                    addForm.ParentActiveControl = null;
                }
                else
                {
                    addForm.ParentForm = formParent;
                    addForm.ParentActiveControl = formParent.ActiveControl;
                }

                openFormsOrder.Add(addForm);

                newForm.FormBorderStyle = FormBorderStyle.None;
                newForm.Dock = DockStyle.Fill;

                newForm.Size = topForm.panelMain.Size;

                if (formTypeName == formTypeIndex.Setting)
                {
                    (newForm as FormSetting).SelectedSettingGroup = settingGroupChoice;
                }

                topForm.panelMain.Controls.Add(newForm);
                newForm.Visible = true;

                newForm.BringToFront();

                newForm.Focus();

                if (fromFirstCall)
                {
                    newForm.ShowFormFirstCall(newForm);
                }
                newForm.ShowFormCall(newForm);

                MainFormSetOpenFormsText();
                CloseWaitForm();
            }
            catch (Exception ex)
            {
                CloseWaitForm();

                if (newForm != null)
                {
                    CloseForm(newForm);
                }
                else
                {
                    MetroAndTopPanelRefresh(true);
                }

                C_Exception.ShowException(ex, true);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// A new FormLoadWait is created on each call and added as a child covering the whole main
        /// window from its top-left corner.
        /// </summary>
        public static void ShowWaitForm()
        {
            waitForm = new FormLoadWait();

            waitForm.TopLevel = false;
            waitForm.Visible = false;
            topForm.Controls.Add(waitForm);

            waitForm.FormBorderStyle = FormBorderStyle.None;
            waitForm.Location = new Point(0, 0);
            waitForm.BringToFront();
            waitForm.Size = topForm.Size;

            // AutoScroll is turned off while the overlay sized to topForm is present;
            // CloseWaitForm turns it back on.
            topForm.AutoScroll = false;
            waitForm.Visible = true;

            waitForm.Focus();

            // Update forces an immediate repaint so the overlay becomes visible before the
            // following synchronous work blocks the UI thread.
            topForm.Update();
        }

        /// <summary>
        /// Any exception from closing or disposing is swallowed, so calling this without a shown
        /// overlay does nothing visible.
        /// </summary>
        public static void CloseWaitForm()
        {
            try
            {
                waitForm.Close();
                waitForm.Dispose();
                topForm.AutoScroll = true;
            }
            catch { }
        }

        /// <summary>
        /// Closes the form and shows the metro panel if the stack becomes empty.
        /// </summary>
        public static void CloseForm(I_Form formForClose)
        {
            CloseForm(formForClose, true);
        }

        /// <summary>
        /// For a modal form this only calls Close. An embedded form is closed, or just hidden for
        /// the browser forms, and then the top record of openFormsOrder is popped. The pop always
        /// removes the last entry and does not search for formForClose, so callers are expected to
        /// close only the topmost form. ShomMetroPanel false keeps the metro panel hidden even when
        /// the stack becomes empty, which CloseFormBeforeOpenNewForm relies on.
        /// </summary>
        public static void CloseForm(I_Form formForClose, bool ShomMetroPanel)
        {
            try
            {
                I_Form parentForm = null;
                formTypeIndex actualFormType = formForClose.ThisFormTypeName;

                // Modal dialogs opened through ShowModalForm have no stack record, so nothing is
                // popped for them.
                if (formForClose.Modal == true)
                {
                    formForClose.Close();
                    return;
                }
                //Pokud se jedná o formuláře obsahující WebBrowser control, tak pouze zajistíme schování fomuláře. 
                //Pokud by se formulář zavřel, obsah Web Browser controlu se přestane zobrazovat v 1 sekundě po uzavření formuláře
                //Přico zavírání formulářů v .NETu viz https://stackoverflow.com/questions/16346242/the-right-way-to-close-form-and-dispose-it
                if (formForClose is FormStatistics || formForClose is FormIEBrowser)
                {
                    //protože do okna  webBrowser1.DocumentText
                    //zapsán text (v textBoxWeb.Text) ještě po uzavření okna se zobrazovala stará stránka.
                    formForClose.Visible = false;
                }
                else
                {
                    formForClose.Close();
                }

                //Pokud zavření formuláře nebylo provedeno, není prováděna žádná následná akce.
                if (formForClose.Visible == true)
                {
                    // A form that is still visible after Close was not closed, so the stack and
                    // panels are left untouched.
                    return;
                }

                // With two or more entries the form below the top becomes active again; with one
                // entry there is no parent to return to.
                if (openFormsOrder.Count > 1)
                {
                    parentForm = ((OpenFormStruct)openFormsOrder[openFormsOrder.Count - 2]).OpenForm;

                    parentForm.Activate();
                    try
                    {
                        if (parentForm.Visible)
                        {
                            // ParentActiveControl is read from the entry being closed, because
                            // that entry captured the parent's focus when the child opened.
                            parentForm.ActiveControl = ((OpenFormStruct)openFormsOrder[openFormsOrder.Count - 1]).ParentActiveControl;
                        }

                        //Pedání si akce mezi uzavíraný formulářem a rodičovským formulářem je prováděno v tomto místě, rsp. zde je volána metoda s parametrem o rodičovský formulář.
                        //Je to z důvodu opětovného vytvoření formulářů pro práci s webbrowser, které je také nutno volat po uzavření těchto formulářů
                        if (formForClose is FormIEBrowser)
                        {
                            parentForm.ReturnFromChildFormCall(formForClose);
                        }
                    }
                    catch { }
                }

                //V pracovní tabulce uzavřeného okna odstraněme záznam o uzavřeném formuláři
                try
                {
                    // Removes the closed form's entry; the Count check keeps an empty stack from
                    // throwing.
                    if (openFormsOrder.Count > 0)
                    {
                        openFormsOrder.RemoveAt(openFormsOrder.Count - 1);
                    }
                }
                catch (Exception) { }

                // Runs after the pop so the panels reflect the new top of the stack.
                MetroAndTopPanelRefresh(ShomMetroPanel);

                //Formuláře s WebBrowser control neuvolňujeme z paměti
                try
                {
                    // Forms other than the two cached browser forms are disposed; those two stay
                    // alive for reuse through the static fields.
                    if (!(formForClose is FormStatistics) && !(formForClose is FormIEBrowser))
                    {
                        formForClose.Dispose();
                    }
                }
                catch
                {
                }
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
        }
        /// <summary>
        /// Three outcomes: an empty stack with ShomMetroPanel true shows the metro panel and clears
        /// the top buttons; a non-empty stack shows the buttons for the top entry's agenda; an
        /// empty stack with ShomMetroPanel false changes only the breadcrumb text.
        /// </summary>
        private static void MetroAndTopPanelRefresh(bool ShomMetroPanel)
        {
            if (openFormsOrder.Count == 0 & ShomMetroPanel == true)
            {
                topForm.MetroPanelVisible = true;
                topForm.ShowPanelTopButtons(formTypeIndex.None);
            }
            else
                if (openFormsOrder.Count > 0)
            {
                topForm.ShowPanelTopButtons(((OpenFormStruct)openFormsOrder[openFormsOrder.Count - 1]).OpenFormAgendaType);
            }
            MainFormSetOpenFormsText();
        }

        /// <summary>
        /// Closes only the topmost form, without showing the metro panel, so the next ShowForm can
        /// replace it without the start panel appearing in between.
        /// </summary>
        public static void CloseFormBeforeOpenNewForm()
        {
            if (openFormsOrder.Count > 0)
                CloseForm(((OpenFormStruct)openFormsOrder[openFormsOrder.Count - 1]).OpenForm, false);
        }

        /// <summary>
        /// Closes the visible form. By default its DialogResult is reset to None first, so the
        /// closing does not report an accept or cancel result. Any exception is swallowed.
        /// </summary>
        public static void CloseActualForm(bool setDialogResulNone = true)
        {
            try
            {
                if (openFormsOrder.Count > 0)
                {
                    Form formForClose = ((OpenFormStruct)openFormsOrder[openFormsOrder.Count - 1]).OpenForm;

                    if (formForClose != null)
                    {
                        if (setDialogResulNone)
                        {
                            formForClose.DialogResult = System.Windows.Forms.DialogResult.None;
                        }
                        CloseForm(((OpenFormStruct)openFormsOrder[openFormsOrder.Count - 1]).OpenForm, true);
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Forwards the end of a main-window resize only to the topmost form; forms lower in the
        /// stack receive nothing.
        /// </summary>
        public static void ResizeEndActualForm()
        {
            if (openFormsOrder.Count > 0)
            {
                I_Form openForm = ((OpenFormStruct)openFormsOrder[openFormsOrder.Count - 1]).OpenForm;

                openForm.ResizeEnd_IFormCall(openForm);
            }
        }

        /// <summary>
        /// Builds the breadcrumb from the Text of every stacked form, root first, joined by " / ".
        /// Example: three forms titled "A", "B", "C" give "A / B" as the parent part and "C" as the
        /// last part, so the result is "A / B / C". One form gives just its title, and an empty
        /// stack gives an empty string.
        /// </summary>
        public static void MainFormSetOpenFormsText()
        {
            string parentFormsText = "", openFormsText = "", openFormText = "";
            I_Form openForm = null;
            for (int i = 0; i < openFormsOrder.Count; i++)
            {
                openForm = ((OpenFormStruct)openFormsOrder[i]).OpenForm;

                if (i == openFormsOrder.Count - 1)
                {
                    openFormsText = openForm.Text;
                }
                else
                {
                    if (parentFormsText == "")
                    {
                        parentFormsText = openForm.Text;
                    }
                    else
                    {
                        parentFormsText += " / " + openForm.Text;
                    }
                }
            }
            openFormText = parentFormsText;

            if (openFormText != "")
            {
                openFormText = openFormText + " / " + openFormsText;
            }
            else
            {
                openFormText = openFormsText;
            }
            topForm.OpenFormsText = openFormText;
        }

        /// <summary>
        /// Looks up the open state recorded for thisForm and returns None when the form is not in
        /// the stack. All entries are scanned, so if the same form were recorded twice the later
        /// entry would win.
        /// </summary>
        public static formOpenState ThisFormOpenState(I_Form thisForm)
        {
            formOpenState state = formOpenState.None;
            //Nalezení formuláře, pro který se má prvek (menu item) zobrazit.
            for (int i = 0; i < openFormsOrder.Count; i++)
            {
                //Forma existuje v polo buď openFormsOrder
                if (((OpenFormStruct)openFormsOrder[i]).OpenForm == thisForm)
                {
                    state = ((OpenFormStruct)openFormsOrder[i]).OpenFormState;
                }
            }
            return state;
        }

        /// <summary>
        /// Two-step lookup: first the parent recorded for thisForm, then the agenda type of that
        /// parent's own entry. The result is None when thisForm is not stacked, has no parent, or
        /// its parent is no longer in the stack.
        /// </summary>
        public static formTypeIndex ThisFormParentAgenda(I_Form thisForm)
        {
            formTypeIndex parentAgenda = formTypeIndex.None;
            I_Form parentForm = null;

            //Nalezení formuláře, pro který se má prvek (tlačítko) určit.
            for (int i = 0; i < openFormsOrder.Count; i++)
            {
                //Forma v poli openFormsOrder existuje
                if (((OpenFormStruct)openFormsOrder[i]).OpenForm == thisForm)
                {
                    parentForm = ((OpenFormStruct)openFormsOrder[i]).ParentForm;
                }
            }

            if (parentForm != null)
            {
                for (int i = 0; i < openFormsOrder.Count; i++)
                {
                    if (((OpenFormStruct)openFormsOrder[i]).OpenForm == parentForm)
                    {
                        parentAgenda = ((OpenFormStruct)openFormsOrder[i]).OpenFormAgendaType;
                    }
                }
            }
            return parentAgenda;
        }

        /// <summary>
        /// Returns the parent form recorded when thisForm was opened, or null when thisForm is not
        /// in the stack or was opened without a parent.
        /// </summary>
        public static I_Form ThisFormParentForm(Form thisForm)
        {
            I_Form parentForm = null;

            //Nalezení formuláře, pro který se má prvek (tlačítko) určit.
            for (int i = 0; i < openFormsOrder.Count; i++)
            {
                //Forma v poli openFormsOrder existuje
                if (((OpenFormStruct)openFormsOrder[i]).OpenForm == thisForm)
                {
                    parentForm = ((OpenFormStruct)openFormsOrder[i]).ParentForm;
                }
            }
            return parentForm;
        }

        /// <summary>
        /// Only hides the shared progress widget; the bar's style and values are left as they were.
        /// </summary>
        public static void ProgressInfoStop()
        {
            topForm.ProgressInfo.Visible = false;
        }

        /// <summary>
        /// Marquee mode ignores progressValue and maximum. In continuous mode Maximum is set before
        /// Value, and Value must lie between 0 and maximum, otherwise the ProgressBar throws
        /// ArgumentOutOfRangeException. Example: progressValue 30 with maximum 120 fills a quarter
        /// of the bar.
        /// </summary>
        public static void ProgressInfoPosition(string text, bool ProgressNeverEnd = true, int progressValue = 0, int maximum = 100)
        {
            topForm.ProgressInfo.Visible = true;
            topForm.ProgressInfo.BringToFront();

            if (ProgressNeverEnd)
            {
                //ProgressBar nemá konec/Nemění se průběh prohrávání
                topForm.ProgressInfo.ProgressBar.Style = ProgressBarStyle.Marquee;
            }
            else
            {
                //ProgressBar probíhá. Nastavit hodnotu minimální, maximální a aktuální
                topForm.ProgressInfo.ProgressBar.Style = ProgressBarStyle.Continuous;
                topForm.ProgressInfo.ProgressBar.Minimum = 0;
                topForm.ProgressInfo.ProgressBar.Maximum = maximum;
                topForm.ProgressInfo.ProgressBar.Value = progressValue;
            }
        }

        public static void ProgressInfoShowDetailForm()
        {
        }

        public static void PanelHorizontalCenter(Form currentForm, Panel panelCenter)
        {
            // Sets only Top, placing the panel's centre 40 pixels above the form's vertical
            // midpoint, with integer division. Example: form height 600 and panel height 200 give
            // 300 - 100 - 40 = 160.
            panelCenter.Top = currentForm.Height / 2 - panelCenter.Height / 2 - 40;
        }

        public static void ControlHorizontalCenter(Form currentForm, Control controlToCenter)
        {
            // Same vertical placement as PanelHorizontalCenter, for any control.
            controlToCenter.Top = currentForm.Height / 2 - controlToCenter.Height / 2 - 40;
        }

        /// <summary>
        /// Styles a button in the main window's line colour with white text and a 1-pixel border.
        /// The border turns black for the accept button, or when the line colour is WhiteSmoke,
        /// because a border in the fill colour would not set the button apart. Any exception is
        /// swallowed.
        /// </summary>
        public static void SetColorLineToButton(Button currentButton, bool buttonIsAcceptable = false)
        {
            try
            {
                if (topForm != null)
                {
                    currentButton.BackColor = topForm.ColorLine;
                }
                currentButton.ForeColor = Color.White;
                currentButton.FlatAppearance.BorderSize = 1;

                // The single | evaluates both operands, which makes no difference here because
                // neither has side effects.
                if (topForm.ColorLine == Color.WhiteSmoke | buttonIsAcceptable)
                {
                    currentButton.FlatAppearance.BorderColor = Color.Black;
                }
                else
                {
                    currentButton.FlatAppearance.BorderColor = topForm.ColorLine;
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// The selected rows take the line colour, while the column headers always use Gainsboro
        /// whatever the theme colour is.
        /// </summary>
        public static void SetColorLineToDataGridView(DataGridView currentGrid)
        {
            currentGrid.RowsDefaultCellStyle.SelectionBackColor = topForm.ColorLine;
            currentGrid.ColumnHeadersDefaultCellStyle.BackColor = Color.Gainsboro;
        }

        /// <summary>
        /// Returns false and reports an error when start-up ended with a failed database connection
        /// or a failed database upgrade; every other start-up state returns true.
        /// </summary>
        public static bool CheckAvailability()
        {
            switch (Program.AfterStartStateActual)
            {
                case (Program.AfterStartState.BadConnection):
                    {
                        // If reading the database name throws, it stays empty so that the
                        // connection error can still be reported.
                        string databaseName = "";
                        try
                        {
                            databaseName = Program.DataModul.DbConnection.Database;
                        }
                        catch { }

                        // The database name is placed in an inner exception so it appears with the
                        // localized connection message.
                        C_Exception.ShowException(new Exception(Resources.DatabaseConnectNotWork, new Exception("Database: " + databaseName)), true);
                        return false;
                    }

                case (Program.AfterStartState.BadUpgradeDatabase):
                    {
                        C_Exception.ShowException(new Exception(Resources.UpgradeDBFailure), true);
                        return false;
                    }
            }
            return true;
        }

        /// <summary>
        /// Applies the theme colour to buttons and grids. Only the direct children of currentParent
        /// are visited, plus one level inside each GroupBox; controls nested deeper, or inside
        /// other container types, are not styled. currentParent defaults to the form itself. A
        /// button is styled as the accept button when it is the form's AcceptButton. The first
        /// exception stops the walk and is swallowed.
        /// </summary>
        public static void SetColorLineOnControl(Form CurrentForm, Control currentParent = null)
        {
            try
            {

                if (currentParent == null)
                {
                    currentParent = CurrentForm;
                }

                foreach (Control ctrl in currentParent.Controls)
                {
                    if (ctrl is Button)
                    {
                        if (CurrentForm.AcceptButton == ctrl)
                        {
                            SetColorLineToButton((Button)ctrl, true);
                        }
                        else
                        {
                            SetColorLineToButton((Button)ctrl);
                        }
                    }

                    if (ctrl is DataGridView)
                    {
                        SetColorLineToDataGridView((DataGridView)ctrl);
                    }

                    // A GroupBox is styled one level deep only; a GroupBox inside another GroupBox
                    // is not searched.
                    if (ctrl is GroupBox)
                    {
                        foreach (Control subCtrl in ctrl.Controls)
                        {
                            if (subCtrl is Button)
                            {
                                if (CurrentForm.AcceptButton == subCtrl)
                                {
                                    SetColorLineToButton((Button)subCtrl, true);
                                }
                                else
                                {
                                    SetColorLineToButton((Button)subCtrl);
                                }
                            }

                            if (subCtrl is DataGridView)
                            {
                                SetColorLineToDataGridView((DataGridView)subCtrl);
                            }
                        }
                    }
                }
            }
            catch
            {

            }
        }
    }
}
