/*
 * Adds a localized hint to exceptions whose message shows a mail-sending failure. The specific
 * causes, an unresolved host name and a broken transport connection, are checked before falling
 * back to a general mail-failure hint. The wrapper keeps the original exception as its inner
 * exception. Any other exception, or any error during the check, returns the input unchanged.
 */
using System;
using System.Windows.Forms;
using System.ServiceModel;
using System.ServiceModel.Channels;
using TalsaNix.WebServiceLicense;

namespace TalsaNix
{
    public class C_ExceptionFilter
    {
        static public Exception Check(Exception ex)
        {
            Exception ret = ex;
            try
            {
                if(Exists(ex, "Failure sending mail"))
                {
                    if (Exists(ex, "The remote name could not be resolved"))
                    {
                        return AddMessage(ex, global::TalsaNix.Properties.Resources.exNotResolvedName);
                    }
                    if (Exists(ex, "Unable to read data from the transport connection"))
                    {
                        return AddMessage(ex, global::TalsaNix.Properties.Resources.exTransportConnection);
                    }
                    return AddMessage(ex, global::TalsaNix.Properties.Resources.exFailureSendingMail);
                }
            }
            catch
            {
            }
            return ret;
        }
        static private Exception AddMessage(Exception ex, string additionalText)
        {
            Exception ret = ex;
            try
            {
                ret = new Exception(string.Format("{0}\r\n\r\n{1}", ex.Message, additionalText), ex);
            }
            catch
            {
            }
            return ret;
        }
        static private bool Exists(Exception ex, string text)
        {
            // Substring search that ignores case under the current culture. A null exception
            // throws here, and Check's catch then returns the input.
            return ex.Message.IndexOf(text, StringComparison.CurrentCultureIgnoreCase) >= 0;
        }
    }
}
