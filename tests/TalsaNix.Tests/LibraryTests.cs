using System;
using System.IO;
using System.Text;
using Xunit;

namespace TalsaNix.Tests
{
    public class LibraryTests
    {
        static string MakeFile(byte[] content)
        {
            string path = Path.Combine(Path.GetTempPath(), "talsanix_" + Guid.NewGuid().ToString("N") + ".csv");
            File.WriteAllBytes(path, content);
            return path;
        }

        [Theory]
        [InlineData("a@b.com;John;\"Smith; Jr.\"\r\nc@d.com;Jane;Doe\r\n", ";")]
        [InlineData("a@b.com\tJohn, Smith\r\nc@d.com\tJane\r\n", "\t")]
        [InlineData("Email,Name\r\na@b.com,John\r\n", ",")]
        // one column of addresses: the "." that FormImport takes as a one-column file
        [InlineData("a@b.com\r\nc@d.co.uk\r\n", ".")]
        public void CsvDelimiterIsDetectedFromTheFile(string content, string delimiter)
        {
            string path = MakeFile(Encoding.UTF8.GetBytes(content));
            try
            {
                Assert.Equal(delimiter, C_Csv.AutoDetectDelimiter(path, Encoding.UTF8));
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Theory]
        [InlineData(new byte[] { 0xEF, 0xBB, 0xBF, 0x61, 0x3B, 0x62 }, 65001)]       // UTF-8 mark
        [InlineData(new byte[] { 0xFF, 0xFE, 0x61, 0x00, 0x3B, 0x00 }, 1200)]        // UTF-16 LE mark
        [InlineData(new byte[] { 0x50, 0xC5, 0x99, 0xC3, 0xAD, 0x3B, 0x62 }, 65001)] // "Pří;b" in UTF-8, no mark
        [InlineData(new byte[] { 0x50, 0xF8, 0xED, 0x3B, 0x62 }, 28591)]             // not UTF-8: the default
        [InlineData(new byte[] { 0x61, 0x3B, 0x62 }, 28591)]                         // plain ASCII: the default
        public void CsvEncodingIsDetectedFromTheBytes(byte[] content, int codePage)
        {
            string path = MakeFile(content);
            try
            {
                Assert.Equal(codePage, C_Csv.DetectEncoding(path, Encoding.GetEncoding(28591)).CodePage);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void UserValuesAreReadBackAfterBeingSet()
        {
            string name = "Test_" + Guid.NewGuid().ToString("N");
            try
            {
                Assert.Equal("none", C_Functions.GetUserValueString(name + "S", "none"));
                Assert.Null(C_Functions.SetUserValue(name + "S", "auto"));
                C_Functions.SetUserValue(name + "B", false);
                C_Functions.SetUserValue(name + "I", 900);
                C_Functions.SetUserValue(name + "L", 1234567890123L);

                Assert.Equal("auto", C_Functions.GetUserValueString(name + "S", "none"));
                Assert.False(C_Functions.GetUserValueBoolean(name + "B", true));
                Assert.Equal(900, C_Functions.GetUserValueInteger(name + "I", 0));
                Assert.Equal(1234567890123L, C_Functions.GetUserValueLong(name + "L", 0));
            }
            finally
            {
                foreach (string suffix in new[] { "S", "B", "I", "L" })
                {
                    C_Functions.SetUserValue(name + suffix, null);
                }
            }
        }
    }
}
