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

        // FormImport takes the delimiter and the encoding of the file the user chooses from these.
        [Fact]
        public void CsvDelimiterAndEncodingAreDetectedFromTheFile()
        {
            string[] paths =
            {
                // The delimiter that stands the same number of times on every line, outside quotes.
                MakeFile(Encoding.UTF8.GetBytes("a@b.com;John;\"Smith; Jr.\"\r\nc@d.com;Jane;Doe\r\n")),
                // One column of addresses: the "." that FormImport takes as a one-column file.
                MakeFile(Encoding.UTF8.GetBytes("a@b.com\r\nc@d.co.uk\r\n")),
                MakeFile(new byte[] { 0xFF, 0xFE, 0x61, 0x00, 0x3B, 0x00 }),        // UTF-16 LE mark
                MakeFile(new byte[] { 0x50, 0xC5, 0x99, 0xC3, 0xAD, 0x3B, 0x62 }),  // "Pří;b" in UTF-8, no mark
                MakeFile(new byte[] { 0x50, 0xF8, 0xED, 0x3B, 0x62 }),              // not UTF-8: the default
            };
            try
            {
                Assert.Equal(";", C_Csv.AutoDetectDelimiter(paths[0], Encoding.UTF8));
                Assert.Equal(".", C_Csv.AutoDetectDelimiter(paths[1], Encoding.UTF8));
                Assert.Equal(1200, C_Csv.DetectEncoding(paths[2], Encoding.GetEncoding(28591)).CodePage);
                Assert.Equal(65001, C_Csv.DetectEncoding(paths[3], Encoding.GetEncoding(28591)).CodePage);
                Assert.Equal(28591, C_Csv.DetectEncoding(paths[4], Encoding.GetEncoding(28591)).CodePage);
            }
            finally
            {
                foreach (string path in paths)
                    File.Delete(path);
            }
        }

        // C_EmailReader and the spam test read values out of mail text with it; a value that runs to the end of the
        // text keeps its last character.
        [Fact]
        public void GetValueFromStringReadsUpToTheEndMarkerOrTheEnd()
        {
            Assert.Equal("a@b.cz", Global_FunLib.GetValueFromString("[Email=\"a@b.cz\"] Hi", "[Email=\"", "\"]", null));
            Assert.Equal("BAYES_00,HTML", Global_FunLib.GetValueFromString("tests=BAYES_00,HTML", "tests=", "\t", ""));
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
