/*
 * Saves and restores a form's window state, size and position as user values through C_Functions,
 * gated by a "FormSavePostion" flag that defaults to true. Loading applies the state, then the
 * size, then a position that defaults to centered on the primary working area. If the top-left
 * corner ends up off the virtual screen, the form is reset to fill that working area.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TalsaNix
{
    class SettingUtils
    {
        public static void SaveSizeAndPostion(Form mainForm)
        {
            try
            {
                if (C_Functions.GetUserValueBoolean("FormSavePostion", true))
                {
                    C_Functions.SetUserValue("MainFormWindowState", mainForm.WindowState.ToString());
                    // Bounds are skipped while maximized or minimized, so the last normal-size
                    // rectangle stays stored.
                    if ((mainForm.WindowState != FormWindowState.Maximized) & (mainForm.WindowState != FormWindowState.Minimized))
                    {
                        C_Functions.SetUserValue("MainFormLeft", mainForm.Left);
                        C_Functions.SetUserValue("MainFormTop", mainForm.Top);
                        C_Functions.SetUserValue("MainFormWidth", mainForm.Width);
                        C_Functions.SetUserValue("MainFormHeight", mainForm.Height);
                    }
                }
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
        }

        public static void LoadSizeAndPostion(Form mainForm)
        {
            try
            {
                try
                {
                    if (C_Functions.GetUserValueBoolean("FormSavePostion", true))
                    {
                        string wstate = C_Functions.GetUserValueString("MainFormWindowState", "Normal");

                        try
                        {
                            // An unreadable stored state leaves WindowState unchanged, because the
                            // empty catch swallows the parse failure.
                            mainForm.WindowState = (FormWindowState)Enum.Parse(typeof(FormWindowState), wstate);
                        }
                        catch
                        {
                        }

                        // A saved Minimized state is turned into Normal so the form does not open
                        // hidden.
                        if (mainForm.WindowState == FormWindowState.Minimized)
                        {
                            mainForm.WindowState = FormWindowState.Normal;
                        }

                        mainForm.Width = C_Functions.GetUserValueInteger("MainFormWidth", 900);
                        mainForm.Height = C_Functions.GetUserValueInteger("MainFormHeight", 700);

                        Rectangle workingArea = Screen.PrimaryScreen.WorkingArea;

                        // The default centers the form: a working area 1920 wide and a form 900
                        // wide give (1920-900)/2 = 510.
                        mainForm.Left = C_Functions.GetUserValueInteger("MainFormLeft", (workingArea.Width - mainForm.Width) / 2);
                        mainForm.Top = C_Functions.GetUserValueInteger("MainFormTop", (workingArea.Height - mainForm.Height) / 2);
                    }
                }
                catch (Exception ex)
                {
                    C_Exception.ShowException(ex, true);
                }

                // This check runs even after the inner block failed, and any negative Left or Top
                // triggers the reset.
                if ((mainForm.Left < 0) | (mainForm.Left > SystemInformation.VirtualScreen.Width) | (mainForm.Top < 0) | (mainForm.Top > SystemInformation.VirtualScreen.Height))
                {
                    mainForm.DesktopBounds = Screen.PrimaryScreen.WorkingArea;
                }
            }
            catch (Exception ex)
            {
                C_Exception.ShowException(ex, true);
            }
        }
    }
}
