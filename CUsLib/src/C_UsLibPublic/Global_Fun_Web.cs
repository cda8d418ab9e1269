using System;
using System.Text;

public static class Global_Fun_Web
{
    /// <summary>
    /// Encodes text for a web-service field: its UTF-8 bytes, padded with zero bytes to a
    /// multiple of blockLength, as Base64 with the URL-safe characters '-' and '_'.
    /// </summary>
    public static string UfEncodeStrLen(string text, int blockLength)
    {
        byte[] bytes = Encoding.UTF8.GetBytes(text ?? "");
        Array.Resize(ref bytes, (bytes.Length + blockLength - 1) / blockLength * blockLength);
        return Convert.ToBase64String(bytes).Replace('+', '-').Replace('/', '_');
    }
}
