/*
 * Adds a short localized "sent by" footer with a link to outgoing message text. The footer
 * language comes from the two-letter ISO language of the given culture, or of the current thread's
 * culture when none is given. Slovak and Czech have their own texts, and every other language gets
 * English. HTML content gets the footer placed before its closing body tag, with missing closing
 * tags added as needed, while plain text simply gets the footer appended.
 */
using System;
using System.Globalization;
using System.Threading;

namespace TalsaNix
{
  public class C_HtmlAd
  {
    public enum ModeEnum
    {
      BeforeEndOfBody = 0
    }

    /// <summary>
    /// These are mutable public statics, so assigning a new value changes the footer used by every
    /// later call.
    /// </summary>
    public static string AdTextHtmlEn = "<div><br /></div><p style=\"padding: 2px 0px 6px 0px; background-color: #ffffff;\"><a href=\"http://www.bulkmailer-en.example/\"><font size=\"1\" color=\"#888888\" face=\"verdana\">Sent by SenderMatic</font></a></p>";
    public static string AdTextHtmlSk = "<div><br /></div><p style=\"padding: 2px 0px 6px 0px; background-color: #ffffff;\"><a href=\"http://www.bulkmailer-sk.example/\"><font size=\"1\" color=\"#888888\" face=\"verdana\">Odoslané softvérom SenderMatic</font></a></p>";
    public static string AdTextHtmlCz = "<div><br /></div><p style=\"padding: 2px 0px 6px 0px; background-color: #ffffff;\"><a href=\"http://www.bulkmailer-cz.example/\"><font size=\"1\" color=\"#888888\" face=\"verdana\">Odesláno softwarem SenderMatic</font></a></p>";

    /// <summary>
    /// Plain footers start with a line break and an underline rule, so they begin on their own line
    /// after the message.
    /// </summary>
    public static string AdTextPlainEn = "\r\n_________________\r\nSent by SenderMatic";
    public static string AdTextPlainSk = "\r\n___________________________\r\nOdoslané softvérom SenderMatic";
    public static string AdTextPlainCz = "\r\n____________________________\r\nOdesláno softwarem SenderMatic";

    public static string GetHtmlAdText()
    {
      return GetHtmlAdText(Thread.CurrentThread.CurrentCulture);
    }

    public static string GetHtmlAdText(CultureInfo cultureInfo)
    {
      // Both "cs" and "cz" select the Czech text, and any other code falls back to English.
      switch (cultureInfo.TwoLetterISOLanguageName.ToLower())
      {
        case "sk":
          return AdTextHtmlSk;
        case "cs":
        case "cz":
          return AdTextHtmlCz;
        default:
          return AdTextHtmlEn;
      }
    }

    public static string GetPlainAdText()
    {
      return GetPlainAdText(Thread.CurrentThread.CurrentCulture);
    }

    public static string GetPlainAdText(CultureInfo cultureInfo)
    {
      switch (cultureInfo.TwoLetterISOLanguageName.ToLower())
      {
        case "sk":
          return AdTextPlainSk;
        case "cs":
        case "cz":
          return AdTextPlainCz;
        default:
          return AdTextPlainEn;
      }
    }

    public static string InsertAdToHtml(string htmlSource, ModeEnum mode = ModeEnum.BeforeEndOfBody)
    {
      return InsertAdToHtml(htmlSource, GetHtmlAdText(), mode);
    }

    public static string InsertAdToHtml(string htmlSource, string adTemplate, ModeEnum mode = ModeEnum.BeforeEndOfBody)
    {
      string result = htmlSource;
      try
      {
        if (mode == ModeEnum.BeforeEndOfBody)
        {
          if (htmlSource != null)
          {
            // Only the bare tags "<html>" and "<body>" are matched, case-insensitively, so a tag
            // with attributes such as <body style=...> counts as absent. Closing tags are searched
            // from the latest opening tag found, so that they lie after it.
            int html_tag_start_index = htmlSource.IndexOf("<html>", StringComparison.CurrentCultureIgnoreCase);
            int html_tag_end_index = -1;
            int body_tag_start_index = -1;
            int body_tag_end_index = -1;

            if (html_tag_start_index >= 0)
            {
              body_tag_start_index = htmlSource.IndexOf("<body>", html_tag_start_index, StringComparison.CurrentCultureIgnoreCase);
              if (body_tag_start_index >= 0)
              {
                html_tag_end_index = htmlSource.IndexOf("</html>", body_tag_start_index, StringComparison.CurrentCultureIgnoreCase);
                body_tag_end_index = htmlSource.IndexOf("</body>", body_tag_start_index, StringComparison.CurrentCultureIgnoreCase);
              }
              else
              {
                html_tag_end_index = htmlSource.IndexOf("</html>", html_tag_start_index, StringComparison.CurrentCultureIgnoreCase);
                body_tag_end_index = htmlSource.IndexOf("</body>", html_tag_start_index, StringComparison.CurrentCultureIgnoreCase);
              }
            }
            else
            {
              html_tag_end_index = htmlSource.IndexOf("</html>", StringComparison.CurrentCultureIgnoreCase);
            }

            if (html_tag_start_index >= 0)
            {
              if ((html_tag_end_index >= 0) && (html_tag_end_index > html_tag_start_index))
              {
                if (body_tag_start_index >= 0)
                {
                  if ((body_tag_end_index >= 0) && (body_tag_end_index > body_tag_start_index))
                  {
                    // Well-formed case: "<html><body>Hi</body></html>" becomes "<html><body>Hi" +
                    // ad + "</body></html>".
                    result = result.Insert(body_tag_end_index, adTemplate);
                  }
                  else
                  {
                    // The body opens but never closes, as in "<html><body>Hi</html>": the missing
                    // </body> is added, with the ad, just before </html>.
                    result = result.Insert(html_tag_end_index, "</body>" + adTemplate);
                  }
                }
                else
                {
                  // With no <body> opener, an existing </body> still gets the ad in front of it.
                  // Otherwise "</body>" and the ad go before </html>.
                  if (body_tag_end_index >= 0)
                  {
                    result = result.Insert(body_tag_end_index, adTemplate);
                  }
                  else
                  {
                    result = result.Insert(html_tag_end_index, "</body>" + adTemplate);
                  }
                }
              }
              else
              {
                if (html_tag_end_index >= 0)
                {
                  result = result.Insert(html_tag_end_index, "</body>" + adTemplate);
                }
                else
                {
                  // There is no closing </html> after <html>, so both closing tags are appended
                  // and the ad follows them at the very end.
                  result = result + "</body></html>" + adTemplate;
                }
              }
            }
            else
            {
              // Without an <html> opener, "Hi</html>" becomes "Hi</body>" + ad + "</html>", and
              // plain "Hi" becomes "Hi</body></html>" + ad.
              if (html_tag_end_index >= 0)
              {
                result = result.Insert(html_tag_end_index, "</body>" + adTemplate);
              }
              else
              {
                result = result + "</body></html>" + adTemplate;
              }
            }
          }
        }
      }
      catch
      {
        ;
      }

      // A null source, or any error during insertion, returns the input unchanged.
      return result;
    }

    public static string InsertAdToPlain(string source)
    {
      return InsertAdToPlain(source, GetPlainAdText());
    }

    public static string InsertAdToPlain(string source, string adTemplate)
    {
      string result = source;
      try
      {
        // A null source yields just the footer, because string concatenation treats null as empty.
        result = source + adTemplate;
      }
      catch
      {
        ;
      }
      return result;
    }
  }
}
