/*
 * Turns a MailMessage into its raw MIME text. SmtpClient writes the message as a file into a fresh
 * temporary pickup directory, and that file is read back as text. ToMime returns the same text as
 * UTF-8 bytes. TemporaryDirectory owns the directory and deletes it with all its contents when the
 * using block ends, so the file does not outlive the call.
 */
using System;
using System.Net.Mail;
using System.IO;
using System.Text;

namespace EasyEmailClassLibrary
{
    public static class C_MimeMessage
    {
        public static string ToMimeString(this MailMessage m)
        {
            SmtpClient smtp = new SmtpClient
            {
                DeliveryMethod = SmtpDeliveryMethod.SpecifiedPickupDirectory
            };
            using (var tmp = new TemporaryDirectory())
            {
                smtp.PickupDirectoryLocation = tmp.DirectoryPath;
                try
                {
                    smtp.Send(m);
                }
                catch (Exception)
                {
                    throw;
                }
                // Send writes into an empty directory, so the first file found is the generated
                // message. If no file appears, the block is left and the method returns null.
                var generatedMessageFilePath = System.Linq.Enumerable.FirstOrDefault(Directory.GetFiles(smtp.PickupDirectoryLocation));
                if (generatedMessageFilePath != null)
                {
                    string str = null;
                    try
                    {
                        str = File.ReadAllText(generatedMessageFilePath);
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                    return str;
                }
            }
            return null;
        }

        public static byte[] ToMime(this MailMessage m)
        {
            string str = m.ToMimeString();
            return Encoding.UTF8.GetBytes(str);
        }
    }
    internal class TemporaryDirectory : IDisposable
    {
        public TemporaryDirectory()
        {
            // GetRandomFileName gives a random name under the temp path, so each conversion gets
            // its own directory.
            DirectoryPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(DirectoryPath);
        }
        public string DirectoryPath { get; private set; }
        public void Dispose()
        {
            if (Directory.Exists(DirectoryPath))
                Directory.Delete(DirectoryPath, true);
        }
    }
}
