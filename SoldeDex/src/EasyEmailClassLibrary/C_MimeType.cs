namespace EasyEmailClassLibrary
{
    public static class C_MimeType
    {
        /// <summary>
        /// MIME type for a file name by its extension; application/octet-stream when unknown.
        /// </summary>
        public static string GetMIMEType(string fileName)
        {
            return MimeKit.MimeTypes.GetMimeType(fileName);
        }
    }
}
