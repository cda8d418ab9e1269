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
            // The tag keeps its end when a space follows it.
            Assert.Equal("<html><body> <p>Hi</p></body></html>", C_HtmlEditor.RemoveHtmlAttribute("<html><body contenteditable=\"true\"> <p>Hi</p></body></html>", "body", "contentedit"));
        }

        // The editor's link dialog: a new link starts from the "http://" of its type list, an edited one shows its URL.
        [Fact]
        public void InsertHyperlink_ShowsTheLinkItIsGiven()
        {
            using (FormInsertHyperlink newLink = new FormInsertHyperlink())
            using (FormInsertHyperlink editedLink = new FormInsertHyperlink())
            {
                newLink.HyperLink = null;
                editedLink.HyperLink = "https://a.example/x";

                Assert.Equal("http://", newLink.HyperLink);
                Assert.Equal("https://a.example/x", editedLink.HyperLink);
            }
        }

        [Fact]
        public void SetHtmlAttribute_WritesTheValueOnTheFirstTag()
        {
            // Inserted right after the tag name; an existing value is replaced, whatever its quotes or case.
            Assert.Equal("<body contenteditable=\"true\" class=\"a\">x</body>", C_HtmlEditor.SetHtmlAttribute("<body class=\"a\">x</body>", "body", "contenteditable", "true"));
            Assert.Equal("<BODY contenteditable=\"true\">x</BODY>", C_HtmlEditor.SetHtmlAttribute("<BODY ContentEditable='false'>x</BODY>", "body", "contenteditable", "true"));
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

        [Fact]
        public void ToColor_ReadsHexColoursOnly()
        {
            Assert.Equal(Color.FromArgb(255, 0, 255, 128), C_HtmlPropertiesBase.ToColor("#00ff80"));
            Assert.Equal(Color.Empty, C_HtmlPropertiesBase.ToColor("red"));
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
