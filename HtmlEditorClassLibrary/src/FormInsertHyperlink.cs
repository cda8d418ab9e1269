/*
 * Dialog for entering a hyperlink, with a combo box bound to a table of scheme prefixes and a text
 * box holding the URL. Picking a scheme rewrites the prefix at the start of the text. Setting
 * HyperLink fills the text box and selects the scheme parsed from it, while reading HyperLink
 * returns the text box content. Every step sits in an empty catch, so a failure leaves the dialog
 * as it was.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace HtmlEditorClassLibrary
{
    public partial class FormInsertHyperlink : Form
    {
        /// <summary>
        /// Maps display names to URL prefixes; the first key is a localised resource text whose
        /// empty value stands for no prefix. Add throws on a duplicate key, and the catch then
        /// leaves the combo box unbound.
        /// </summary>
        private Dictionary<string, string> _items = new Dictionary<string, string>();


        public FormInsertHyperlink()
        {
            InitializeComponent();

            try
            {
                _items = new Dictionary<string, string>();
                _items.Add(HtmlEditorClassLibrary.Properties.Resources.HyperlinkTypeOther, "");
                _items.Add("file:", @"file://");
                _items.Add("ftp:", @"ftp://");
                _items.Add("http:", @"http://");
                _items.Add("https:", @"https://");
                _items.Add("mailto:", @"mailto:");
                _items.Add("news:", @"news:");
                _items.Add("telnet:", @"telnet:");

                comboBoxHyperlinkType.DisplayMember = "Key";
                comboBoxHyperlinkType.ValueMember = "Value";
                // A BindingSource over the dictionary lists KeyValuePair items, which is why
                // SelectedItem is unboxed as KeyValuePair<string, string> elsewhere.
                comboBoxHyperlinkType.DataSource = new System.Windows.Forms.BindingSource(_items, null);

                comboBoxHyperlinkType.SelectedValue = @"http://";
            }
            catch
            {
            }

            try
            {
                this.textBoxUrl.Focus();
            }
            catch
            {
            }
            
        }

        public string HyperLink
        {
            get
            {
                string returnString = null;
                try
                {
                    KeyValuePair<string, string> item = (KeyValuePair<string, string>)comboBoxHyperlinkType.SelectedItem;

                    returnString = textBoxUrl.Text;

                    
                }
                catch
                {
                }

                return returnString;
            }
            set
            {
                try
                {
                    if (!string.IsNullOrEmpty(value)) { textBoxUrl.Text = value; }

                    // A null or empty value, or a relative string such as "index.html", makes Uri
                    // throw; the text is then set if non-empty, but the scheme selection stays
                    // unchanged.
                    Uri url = new Uri(value);

                    foreach (KeyValuePair<string, string> pair in _items)
                    {
                        if (!string.IsNullOrEmpty(pair.Value) && pair.Value.StartsWith(url.Scheme + ":", StringComparison.OrdinalIgnoreCase))
                        {
                            comboBoxHyperlinkType.SelectedValue = pair.Value;
                            break;
                        }
                    }
                }
                catch
                {
                }
            }
        }

        private void comboBoxHyperlinkType_SelectedIndexChanged(object sender, EventArgs e)
        {
            string selectedUri = null;

            try
            {
                KeyValuePair<string, string> item = (KeyValuePair<string, string>)comboBoxHyperlinkType.SelectedItem;
                selectedUri = item.Value;

                bool auswechselt = false;

                foreach (KeyValuePair<string, string> pair in _items)
                {
                    try
                    {
                        if (!string.IsNullOrEmpty(pair.Value))
                        {
                            // suchen wir nach dem Prefix, welches am Beginn der Url steht.

                            string innerUrl = textBoxUrl.Text;
                            if (innerUrl.StartsWith(pair.Value, StringComparison.CurrentCultureIgnoreCase))
                            {
                                innerUrl = innerUrl.Substring(pair.Value.Length);

                                textBoxUrl.Text = selectedUri + innerUrl;
                                auswechselt = true;

                                break;
                            }

                        }
                    }
                    catch
                    {
                    }
                }

                if (!auswechselt)
                {
                    textBoxUrl.Text = selectedUri + textBoxUrl.Text;
                }

            }
            catch
            {
            }
        }
    }
}
