/*
 * Dialog whose public row and column spinners, preset to 3 with a maximum of 1000, are read by
 * callers.
 */
using System.Windows.Forms;

namespace HtmlEditorClassLibrary
{
    public partial class FormInsertTable : Form
    {
        public FormInsertTable()
        {
            InitializeComponent();
        }
    }
}
