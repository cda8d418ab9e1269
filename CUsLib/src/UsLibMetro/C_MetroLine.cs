/*
 * A UserControl made of a docked picture and label that act as one button. The same enter, leave
 * and click handlers are attached to the control and to both parts. Hovering anywhere shows
 * ImageOver and underlines the text, and a click on any part raises OnClickButton with the line
 * itself as sender.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace UsLibMetro
{
    /// <summary>
    /// One line of the main window's start page: a picture and a text that act as one button.
    /// ImageOver replaces Image while the mouse is over the line; a click anywhere on it raises
    /// OnClickButton with the line as sender.
    /// </summary>
    public class C_MetroLine : UserControl
    {
        /// <summary>
        /// Kept apart from the picture box so that leaving the line can restore it after ImageOver.
        /// </summary>
        private Image _image = null;
        private Image _imageOver = null;
        private PictureBox pictureBoxImage;
        private Label labelText;

        public event EventHandler OnClickButton;

        public C_MetroLine()
        {
            InitializeComponent();
        }

        #region properties
        public Image Image
        {
            get { return _image; }
            // Shown at once; ImageOver is only used while the mouse is over the line.
            set { _image = value; this.pictureBoxImage.Image = value; }
        }

        public Image ImageOver
        {
            get { return _imageOver; }
            set { _imageOver = value; }
        }

        [Browsable(true)]
        [Localizable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public override string Text
        {
            // Passed through to the label. UserControl normally hides Text from the designer, and
            // the attributes make it visible and serialized again.
            get { return this.labelText.Text; }
            set { this.labelText.Text = value; }
        }
        #endregion properties

        #region events
        /// <summary>
        /// Fires for every part, so entering the label from the picture just sets the same state
        /// again.
        /// </summary>
        private void Part_MouseEnter(object sender, EventArgs e)
        {
            if (_imageOver != null) { this.pictureBoxImage.Image = _imageOver; }
            this.labelText.Font = new Font(this.Font, FontStyle.Underline);
        }

        /// <summary>
        /// MouseLeave also fires when the pointer crosses into the other part. Leaving the line
        /// entirely restores Image, which may be null, and the plain font.
        /// </summary>
        private void Part_MouseLeave(object sender, EventArgs e)
        {
            // Moving from the picture to the text is no leave of the line.
            if (this.ClientRectangle.Contains(this.PointToClient(Control.MousePosition))) { return; }
            this.pictureBoxImage.Image = _image;
            this.labelText.Font = this.Font;
        }

        /// <summary>
        /// The sender is replaced by the line, so handlers never see the inner picture box or
        /// label.
        /// </summary>
        private void Part_Click(object sender, EventArgs e)
        {
            if (OnClickButton != null)
            {
                OnClickButton(this, e);
            }
        }
        #endregion events

        /// <summary>
        /// The label is added before the picture. Docking handles the later-added picture first
        /// (Left, 56 px), and the label then fills what remains.
        /// </summary>
        private void InitializeComponent()
        {
            this.pictureBoxImage = new PictureBox();
            this.labelText = new Label();
            this.SuspendLayout();
            // 
            // pictureBoxImage
            // 
            this.pictureBoxImage.Dock = DockStyle.Left;
            this.pictureBoxImage.Name = "pictureBoxImage";
            this.pictureBoxImage.Size = new Size(56, 56);
            this.pictureBoxImage.SizeMode = PictureBoxSizeMode.CenterImage;
            // 
            // labelText
            // 
            this.labelText.Dock = DockStyle.Fill;
            this.labelText.Name = "labelText";
            this.labelText.Padding = new Padding(6, 0, 0, 0);
            this.labelText.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // C_MetroLine
            // 
            this.Controls.Add(this.labelText);
            this.Controls.Add(this.pictureBoxImage);
            this.Cursor = Cursors.Hand;
            this.Name = "C_MetroLine";
            this.Size = new Size(360, 56);
            foreach (Control part in new Control[] { this, this.pictureBoxImage, this.labelText })
            {
                part.MouseEnter += new EventHandler(this.Part_MouseEnter);
                part.MouseLeave += new EventHandler(this.Part_MouseLeave);
                part.Click += new EventHandler(this.Part_Click);
            }
            this.ResumeLayout(false);
        }
    }
}
