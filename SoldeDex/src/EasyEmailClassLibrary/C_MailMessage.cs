/*
 * Extension methods that turn a MailMessage into raw MIME, as a file, a UTF-8 string or a byte
 * array. Each looks up the framework's internal MailWriter by reflection, builds it over a stream,
 * calls MailMessage's non-public Send with it and then calls the writer's non-public Close. Send
 * is called with two or three arguments depending on how many parameters it has, and when that
 * call fails the message is serialised by C_MimeMessage.ToMime instead. SaveToMime uses MimeKit
 * when the runtime has no MailWriter type.
 */
using System;
using System.IO;
using System.Net.Mail;
using System.Reflection;
using System.Text;
using SoldeDex.Properties;

namespace EasyEmailClassLibrary
{
    public static class C_MailMessage
    {
        /// <summary>
        /// Writes the message to a file, creating or overwriting it; if Send could not be called,
        /// the file is written again with C_MimeMessage.ToMime output.
        /// </summary>
        public static void Save(this MailMessage Message, string FileName)
        {
            Type _mailWriter = typeof(SmtpClient).Assembly.GetType("System.Net.Mail.MailWriter");

            using (FileStream _fileStream = new FileStream(FileName, FileMode.Create))
            {

                object o = _mailWriter.GetConstructor(
                    // Get constructor
                    BindingFlags.Instance | BindingFlags.NonPublic, null,
                    CallingConventions.HasThis, new Type[] { typeof(Stream) }, null
                    // Invoke constructor with file stream
                    ).Invoke(new object[] { _fileStream });

                MethodInfo _sendMethod = typeof(MailMessage).GetMethod("Send", BindingFlags.Instance | BindingFlags.NonPublic);

                bool success = false;

                try
                {
                    // Send has two parameters on some framework builds and three on others; the
                    // extra trailing true fills the third.
                    if (_sendMethod.GetParameters().Length == 2)
                    {
                        try
                        {
                            _sendMethod.Invoke(Message, BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { o, true }, null);
                            success = true;
                        }
                        catch { }
                    }
                    else
                    {
                        try
                        {
                            _sendMethod.Invoke(Message, BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { o, true, true }, null);
                            success = true;
                        }
                        catch { }
                    }
                }
                catch (Exception ex) { C_Exception.ShowException(ex); }

                // Close is needed so the writer flushes the last part of the message into the
                // file.
                o.GetType().GetMethod("Close", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(o, BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { }, null);

                if (success == false)
                {
                    File.WriteAllBytes(FileName, C_MimeMessage.ToMime(Message));
                }
            }
        }

        /// <summary>
        /// Returns the MIME text decoded as UTF-8, or null if serialising fails, since every
        /// exception is swallowed here.
        /// </summary>
        public static string Save(this MailMessage Message)
        {
            string result = null;
            try
            {
                byte[] resultByteArray = SaveToMime(Message);
                result = Encoding.UTF8.GetString(resultByteArray);
            }
            catch { }
            return result;
        }

        /// <summary>
        /// Returns the MIME bytes, or throws when both Send and the fallback fail; the empty array
        /// is the starting value that InvokeSendMethod replaces only when it falls back.
        /// </summary>
        public static byte[] SaveToMime(this MailMessage Message)
        {
            byte[] result = new byte[] { };
            try
            {
                // Streams from attachments may have been read by a previous save so:
                foreach (var attachment in Message.Attachments)
                {
                    try
                    {
                        if (attachment.ContentStream != null) { attachment.ContentStream.Position = 0; }
                    }
                    catch { }
                }

                Type _mailWriter = typeof(SmtpClient).Assembly.GetType("System.Net.Mail.MailWriter");
                if (_mailWriter == null) // Mono has no MailWriter
                {
                    using (MemoryStream stream = new MemoryStream())
                    {
                        MimeKit.MimeMessage.CreateFromMailMessage(Message).WriteTo(stream);
                        return stream.ToArray();
                    }
                }

                using (MemoryStream _memoryStream = new MemoryStream())
                {

                    object _mailWriterConstructorResult = _mailWriter.GetConstructor(
                        // Get constructor
                        BindingFlags.Instance | BindingFlags.NonPublic, null,
                        CallingConventions.HasThis, new Type[] { typeof(Stream) }, null
                        // Invoke constructor with memory stream
                        ).Invoke(new object[] { _memoryStream });

                    MethodInfo _sendMethod = typeof(MailMessage).GetMethod("Send", BindingFlags.Instance | BindingFlags.NonPublic);

                    result = InvokeSendMethod(Message, result, _mailWriterConstructorResult, _sendMethod, out bool isException, out bool sendIsCalled);
                    if (isException)
                    {
                        return result;
                    }
                    else
                    {
                        // The writer is closed first, so the message's last part is in the stream.
                        _mailWriterConstructorResult.GetType().GetMethod("Close", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(_mailWriterConstructorResult, BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { }, null);
                        // When Send succeeded the bytes come from the memory stream; otherwise
                        // result already holds the ToMime output returned by InvokeSendMethod.
                        if (sendIsCalled && _memoryStream != null)
                        {
                            result = _memoryStream.ToArray();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw (e);
            }
            return result;
        }

        /// <summary>
        /// Tries Send with the argument count matching its signature, swallowing its own errors. If
        /// Send was not called, it returns C_MimeMessage.ToMime output; otherwise it returns result
        /// unchanged and the caller reads the writer's stream. A failure of ToMime is rethrown
        /// wrapped with the SaveToMimeError resource message.
        /// </summary>
        private static byte[] InvokeSendMethod(MailMessage Message, byte[] result, object _mailWriter, MethodInfo _sendMethod, out bool isException, out bool sendIsCalled)
        {
            isException = false;
            sendIsCalled = false;
            try
            {
                if (_sendMethod.GetParameters().Length == 2)
                {
                    try
                    {
                        _sendMethod.Invoke(Message, BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { _mailWriter, true }, null);
                        sendIsCalled = true;
                    }
                    catch { }
                }
                else
                {
                    try
                    {
                        _sendMethod.Invoke(Message, BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { _mailWriter, true, true }, null);
                        sendIsCalled = true;
                    }
                    catch { }
                }
                if (sendIsCalled == false)
                {
                    try
                    {
                        result = C_MimeMessage.ToMime(Message);
                    }
                    catch
                    {
                        throw;
                    }
                }
            }
            catch (Exception e)
            {
                isException = true;
                throw new Exception(Resources.SaveToMimeError, e);
            }
            return result;
        }
    }
}
