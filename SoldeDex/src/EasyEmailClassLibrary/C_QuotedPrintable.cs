using System;
using System.Collections.Generic;
using System.Text;

namespace EasyEmailClassLibrary
{
    public static class C_QuotedPrintable
    {
        /// <summary>
        /// Decodes quoted-printable text: "=XX" is the byte XX, "=" at the end of a line is a soft
        /// line break, and the bytes are read back as text in the given encoding.
        /// </summary>
        public static string DecodeQuotedPrintable(string input, Encoding encoding)
        {
            List<byte> bytes = new List<byte>();
            for (int i = 0; i < input.Length; i++)
            {
                if (input[i] == '=')
                {
                    if (i + 1 < input.Length && (input[i + 1] == '\r' || input[i + 1] == '\n'))
                    {
                        i++;
                        if (input[i] == '\r' && i + 1 < input.Length && input[i + 1] == '\n') i++;
                        continue;
                    }
                    byte b;
                    if (i + 2 < input.Length && byte.TryParse(input.Substring(i + 1, 2), System.Globalization.NumberStyles.HexNumber, null, out b))
                    {
                        bytes.Add(b);
                        i += 2;
                        continue;
                    }
                }
                bytes.AddRange(encoding.GetBytes(input[i].ToString()));
            }
            return encoding.GetString(bytes.ToArray());
        }
    }
}
