using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace TalsaNix.Tests
{
    public class WebPageTests
    {
        static object Field(object o, string name) => o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        static void Handler(object o, string name) => o.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, new object[] { null, EventArgs.Empty });

        // The wizard as a user goes through it: the subscribe page's template, typed texts and colours, then Create page
        // with a file name given in its save dialog writes the page, the stylesheet and the captcha folder beside it.
        [Fact]
        public void CreatedPageHasTheTypedValuesAndTheStylesheetTheColours()
        {
            string root = Path.Combine(Path.GetTempPath(), "talsanix-web-" + Guid.NewGuid().ToString("N"));
            string file = Path.Combine(root, "web", "en_subscribe.php");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            var timer = new Timer { Interval = 300 };
            timer.Tick += (s, e) =>
            {
                // the save dialog gets the file name; any other window (an error message) is closed, so nothing waits
                var dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal);
                var name = dialog?.Controls.OfType<ComboBox>().FirstOrDefault(c => c.GetType() == typeof(ComboBox) && !c.Text.Contains("("));
                if (name == null) { dialog?.Close(); return; }
                name.Text = file;
                dialog.Controls.OfType<Button>().First(b => b.Text == "Save").PerformClick();
            };
            timer.Start();
            // Under the test host Application.StartupPath is the host's folder: the templates are those the build put beside the tests.
            var form = new FormWebPageGenerator();
            typeof(FormWebPageGenerator).GetField("_sourcePath", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(form, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AppData", "Web") + Path.DirectorySeparatorChar);
            ((ComboBox)Field(form, "comboBoxWebPageType")).SelectedIndex = 1;
            Handler(form, "buttonNext_Click");
            ((TextBox)Field(form, "textBox_pageTitle")).Text = "Talsa news";
            ((TextBox)Field(form, "textBox_confirmationMessageBody")).Text = "Hello,\r\nthank you.";
            ((TextBox)Field(form, "textBox_unsubscribeURL")).Text = "https://talsa.example/en_unsubscribe.php";
            ((TextBox)Field(form, "textBoxFontColor")).Text = "#102030";
            ((TextBox)Field(form, "textBoxBackColor")).Text = "#E0F0A0";
            // Mono's save dialog refuses any name while the folder it shows is missing (its Desktop, where HOME is unset)
            ((SaveFileDialog)Field(form, "saveFileDialog")).InitialDirectory = Path.GetDirectoryName(file);
            Handler(form, "buttonCreatePage_Click");
            timer.Dispose();

            string page = File.ReadAllText(file);
            Assert.Contains("$pageTitle = \"Talsa news\";", page);
            Assert.Contains("$confirmationMessageBody = \"Hello,\\r\\nthank you.\";", page);
            Assert.Contains("$unsubscribeURL = \"https://talsa.example/en_unsubscribe.php\";", page);
            // the wizard names the files beside the page folder + "\" + name, which MONO_IOMAP=all maps when the program runs
            string css = File.ReadAllText(Path.GetDirectoryName(file) + "\\emasubscribe.css").Replace("\r\n", "\n");
            Assert.Contains(".description {\n    color: #102030;\n    background-color: #E0F0A0;\n    border-color: #E0F0A0;\n    border: 1px solid #E0F0A0;", css);
            Assert.Contains("#backToMainPage a {\n    color: #102030;", css);
            Assert.DoesNotContain("#BB0000", css);
            Assert.True(File.Exists(Path.GetDirectoryName(file) + "\\captcha" + Path.DirectorySeparatorChar + "captcha.php"));
            Directory.Delete(root, true);
        }
    }
}
