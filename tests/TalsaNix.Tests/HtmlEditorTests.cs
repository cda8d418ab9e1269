using System.Drawing;
using HtmlEditorClassLibrary;
using Xunit;

namespace TalsaNix.Tests
{
    public class HtmlEditorTests
    {
        /// <summary>
        /// Before sending, C_RunCampaign strips the editing flag from the body with these arguments
        /// (a prefix of "contenteditable"); the attribute goes and so does the space before it.
        /// </summary>
        [Fact]
        public void RemoveHtmlAttribute_StripsContentEditableBeforeSending()
        {
            string html = "<html><body contenteditable=\"true\"><p>Hello</p></body></html>";

            Assert.Equal("<html><body><p>Hello</p></body></html>", C_HtmlEditor.RemoveHtmlAttribute(html, "body", "contentedit"));
        }

        [Theory]
        // Inserted right after the tag name, before the other attributes.
        [InlineData("<body class=\"a\">x</body>", "<body contenteditable=\"true\" class=\"a\">x</body>")]
        // An existing value is replaced, whatever its quotes or case.
        [InlineData("<BODY ContentEditable='false'>x</BODY>", "<BODY contenteditable=\"true\">x</BODY>")]
        // The same name beyond the tag's '>' belongs to later markup: it stays and the body gets its own.
        [InlineData("<body><div contenteditable=\"false\">x</div></body>", "<body contenteditable=\"true\"><div contenteditable=\"false\">x</div></body>")]
        // No such tag: unchanged.
        [InlineData("<p>x</p>", "<p>x</p>")]
        public void SetHtmlAttribute_WritesTheValueOnTheFirstTag(string html, string expected)
        {
            Assert.Equal(expected, C_HtmlEditor.SetHtmlAttribute(html, "body", "contenteditable", "true"));
        }

        [Theory]
        // An unquoted value ends at the space; that space and the rest of the tag stay.
        [InlineData("<body contenteditable=true class=\"a\">x", "<body  class=\"a\">x")]
        // A bare name with no '=' and an empty quoted value are left in place.
        [InlineData("<body contenteditable>x", "<body contenteditable>x")]
        [InlineData("<body contenteditable=\"\">x", "<body contenteditable=\"\">x")]
        // A tag with no closing '>' is left as it is.
        [InlineData("<body contenteditable=\"true\"", "<body contenteditable=\"true\"")]
        [InlineData(null, null)]
        public void RemoveHtmlAttribute_OnlyRemovesAValueThatWasRead(string html, string expected)
        {
            Assert.Equal(expected, C_HtmlEditor.RemoveHtmlAttribute(html, "body", "contenteditable"));
        }

        /// <summary>
        /// A read-only editor (the preview) keeps the text it is given, without the editing flag,
        /// and needs no browser engine to give it back.
        /// </summary>
        [Fact]
        public void TextHtml_ReadOnlyKeepsTheTextWithoutEditingFlag()
        {
            using (C_HtmlEditor editor = new C_HtmlEditor())
            {
                editor.ReadOnly = true;
                editor.TextHtml = "<html><body contenteditable=\"true\">Hi</body></html>";

                Assert.Equal("<html><body>Hi</body></html>", editor.TextHtml);
                Assert.Equal("<html><body contenteditable=\"true\">Hi</body></html>", editor.SetContentEditableAttribute(editor.TextHtml, false));
                Assert.Equal("<html><body>Hi</body></html>", editor.SetContentEditableAttribute("<html><body contenteditable=\"true\">Hi</body></html>", true));
            }
        }

        [Theory]
        [InlineData("#FF0000", 255, 0, 0)]
        [InlineData("00ff80", 0, 255, 128)]
        public void ToColor_ReadsHexColours(string value, int r, int g, int b)
        {
            Assert.Equal(Color.FromArgb(255, r, g, b), C_HtmlPropertiesBase.ToColor(value));
        }

        [Theory]
        [InlineData("red")]
        [InlineData(null)]
        public void ToColor_OtherValuesGiveEmpty(string value)
        {
            Assert.Equal(Color.Empty, C_HtmlPropertiesBase.ToColor(value));
        }

        [Theory]
        [InlineData(800, 600, 400, 400, C_ImageResizer.TResizeMode.Inside, 400, 300)]
        [InlineData(800, 1200, 400, 100, C_ImageResizer.TResizeMode.MaxWidth, 400, 600)]
        [InlineData(800, 1200, 100, 300, C_ImageResizer.TResizeMode.MaxHeight, 200, 300)]
        [InlineData(800, 600, 100, 100, C_ImageResizer.TResizeMode.ToSize, 100, 100)]
        public void ResizeImage_GivesTheModesSize(int w, int h, int maxW, int maxH, C_ImageResizer.TResizeMode mode, int expectedW, int expectedH)
        {
            using (Bitmap source = new Bitmap(w, h))
            using (Image result = C_ImageResizer.ResizeImage(source, maxW, maxH, mode))
            {
                Assert.Equal(new Size(expectedW, expectedH), result.Size);
            }
        }
    }
}
