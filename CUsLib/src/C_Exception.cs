using System;
using System.Windows.Forms;
using TalsaNix;

/// <summary>
/// Shows and keeps the errors of the program and its libraries. With send, and the user's agreement,
/// an error is also reported to the maker through C_ExceptionSender.
/// </summary>
public class C_Exception
{
    private static string _lastException;
    private static C_ExceptionSender _exceptionSender;
    private static bool _sendingAgreement = true;

    public static bool SendingAgreement
    {
        get
        {
            return _sendingAgreement;
        }
        set
        {
            _sendingAgreement = value;
        }
    }

    public static void ShowException(Exception exception, bool send = false)
    {
        exception = C_ExceptionFilter.Check(exception);
        ExceptionSave(exception, send);
        MessageBox.Show(exception.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
    }

    public static void ExceptionSave(Exception exception, bool send = false)
    {
        _lastException = exception.GetType().Name + ": " + exception.Message;
        if (send && _sendingAgreement)
        {
            if (_exceptionSender == null)
            {
                _exceptionSender = new C_ExceptionSender((C_UsLib.C_AppInfo.TStatValue)null);
            }
            _exceptionSender.Send(exception);
        }
    }

    public static string GetLastException()
    {
        return _lastException;
    }

    /// <summary>
    /// Gives the reports still queued time to be sent before the program exits.
    /// </summary>
    public static void WaitToSent()
    {
        if (_exceptionSender != null)
        {
            _exceptionSender.WaitToSent();
        }
    }
}
