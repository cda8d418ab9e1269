/*
 * The file's picture is copied into a private Bitmap and shown zoomed in pictureBoxImage. Mouse
 * positions are converted from box pixels to picture pixels through GetImageArea, and every drag
 * step sets Crop. The Crop setter updates the size label, enables OK and asks for a repaint. Paint
 * maps the crop back to box pixels to draw a red frame. The copy is disposed when the form closes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TalsaNix
{
    /// <summary>
    /// Shows the picture at SourcePath and lets the user drag the part to keep. Crop is that part
    /// in the picture's own pixels; it starts as the whole picture or as the crop given.
    /// </summary>
    public class FormImageCrop : I_Form
    {
        private PictureBox pictureBoxImage;
        private Label labelCroppedSize;
        private Button buttonOK;
        private Button buttonCancel;

        private Image _image;
        private string _sourcePath;
        /// <summary>
        /// Stays Empty until SourcePath is set; Paint draws no frame while it is Empty.
        /// </summary>
        private Rectangle _crop = Rectangle.Empty;
        private Point _dragStart;
        /// <summary>
        /// True only between a left-button press on the picture and the next mouse release.
        /// </summary>
        private bool _dragging = false;

        public FormImageCrop()
        {
            InitializeComponent();
            I_FormUtils.SetColorLineOnControl(this);
        }

        public string SourcePath
        {
            get { return _sourcePath; }
            set
            {
                _sourcePath = value;
                // A copy, so the file stays free while the window is open.
                using (Image fileImage = Image.FromFile(value))
                {
                    _image = new Bitmap(fileImage);
                }
                pictureBoxImage.Image = _image;
                // Setting SourcePath resets the crop to the whole picture, so a given crop must be
                // set after SourcePath.
                Crop = new Rectangle(Point.Empty, _image.Size);
            }
        }

        public Rectangle Crop
        {
            get { return _crop; }
            set
            {
                _crop = value;
                labelCroppedSize.Text = string.Format(Properties.Resources.ImageCroppedSize + " {0}x{1}", _crop.Width, _crop.Height);
                // A click without a drag gives zero width or height, which disables OK.
                buttonOK.Enabled = _crop.Width > 0 && _crop.Height > 0;
                pictureBoxImage.Invalidate();
            }
        }

        /// <summary>
        /// Where the zoomed picture lies in the picture box, and its scale (box pixels per picture pixel).
        /// </summary>
        private float GetImageArea(out PointF offset)
        {
            // The smaller ratio makes the whole picture fit. For example, a 596x380 box and a
            // 1192x380 picture give scale min(0.5, 1.0) = 0.5 and offset (0, (380 - 190) / 2) =
            // (0, 95).
            float scale = Math.Min((float)pictureBoxImage.ClientSize.Width / _image.Width, (float)pictureBoxImage.ClientSize.Height / _image.Height);
            offset = new PointF((pictureBoxImage.ClientSize.Width - _image.Width * scale) / 2, (pictureBoxImage.ClientSize.Height - _image.Height * scale) / 2);
            return scale;
        }

        private Point ToImagePoint(Point boxPoint)
        {
            PointF offset;
            float scale = GetImageArea(out offset);
            // Continuing that example, box point (100, 195) becomes ((100 - 0) / 0.5, (195 - 95) /
            // 0.5) = (200, 200).
            int x = (int)Math.Round((boxPoint.X - offset.X) / scale);
            int y = (int)Math.Round((boxPoint.Y - offset.Y) / scale);
            // Clamps to 0..Width and 0..Height inclusive, so a drag past the picture stops at its
            // border; Width and Height themselves serve as right and bottom edges.
            return new Point(Math.Max(0, Math.Min(_image.Width, x)), Math.Max(0, Math.Min(_image.Height, y)));
        }

        private void pictureBoxImage_MouseDown(object sender, MouseEventArgs e)
        {
            if (_image != null && e.Button == MouseButtons.Left)
            {
                _dragging = true;
                _dragStart = ToImagePoint(e.Location);
            }
        }

        private void pictureBoxImage_MouseMove(object sender, MouseEventArgs e)
        {
            if (_dragging)
            {
                Point end = ToImagePoint(e.Location);
                // Taking the min and max of each coordinate keeps the width and height positive
                // when the drag goes up or left.
                Crop = Rectangle.FromLTRB(Math.Min(_dragStart.X, end.X), Math.Min(_dragStart.Y, end.Y), Math.Max(_dragStart.X, end.X), Math.Max(_dragStart.Y, end.Y));
            }
        }

        private void pictureBoxImage_MouseUp(object sender, MouseEventArgs e)
        {
            _dragging = false;
        }

        private void pictureBoxImage_Paint(object sender, PaintEventArgs e)
        {
            if (_image != null && _crop != Rectangle.Empty)
            {
                PointF offset;
                float scale = GetImageArea(out offset);
                using (Pen pen = new Pen(Color.Red, 2))
                {
                    e.Graphics.DrawRectangle(pen, offset.X + _crop.X * scale, offset.Y + _crop.Y * scale, _crop.Width * scale, _crop.Height * scale);
                }
            }
        }

        private void FormImageCrop_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Detaches the bitmap before disposing it, so the picture box never paints a disposed
            // image.
            pictureBoxImage.Image = null;
            if (_image != null)
            {
                _image.Dispose();
            }
        }

        private void InitializeComponent()
        {
            this.pictureBoxImage = new PictureBox();
            this.labelCroppedSize = new Label();
            this.buttonOK = new Button();
            this.buttonCancel = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxImage)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBoxImage
            // 
            this.pictureBoxImage.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.pictureBoxImage.BackColor = Color.White;
            this.pictureBoxImage.BorderStyle = BorderStyle.FixedSingle;
            this.pictureBoxImage.Cursor = Cursors.Cross;
            this.pictureBoxImage.Location = new Point(12, 12);
            this.pictureBoxImage.Name = "pictureBoxImage";
            this.pictureBoxImage.Size = new Size(596, 380);
            this.pictureBoxImage.SizeMode = PictureBoxSizeMode.Zoom;
            this.pictureBoxImage.MouseDown += new MouseEventHandler(this.pictureBoxImage_MouseDown);
            this.pictureBoxImage.MouseMove += new MouseEventHandler(this.pictureBoxImage_MouseMove);
            this.pictureBoxImage.MouseUp += new MouseEventHandler(this.pictureBoxImage_MouseUp);
            this.pictureBoxImage.Paint += new PaintEventHandler(this.pictureBoxImage_Paint);
            // 
            // labelCroppedSize
            // 
            this.labelCroppedSize.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.labelCroppedSize.Location = new Point(12, 410);
            this.labelCroppedSize.Name = "labelCroppedSize";
            this.labelCroppedSize.Size = new Size(300, 20);
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonOK.DialogResult = DialogResult.OK;
            this.buttonOK.FlatStyle = FlatStyle.Flat;
            this.buttonOK.Image = Properties.Resources.OKW20;
            this.buttonOK.ImageAlign = ContentAlignment.MiddleLeft;
            this.buttonOK.Location = new Point(402, 404);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new Size(100, 30);
            this.buttonOK.Text = "OK";
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.FlatStyle = FlatStyle.Flat;
            this.buttonCancel.Image = Properties.Resources.CancelW20;
            this.buttonCancel.ImageAlign = ContentAlignment.MiddleLeft;
            this.buttonCancel.Location = new Point(508, 404);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(100, 30);
            this.buttonCancel.Text = "Cancel";
            // 
            // FormImageCrop
            // 
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new Size(620, 446);
            this.Controls.Add(this.pictureBoxImage);
            this.Controls.Add(this.labelCroppedSize);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.MinimizeBox = false;
            this.Name = "FormImageCrop";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Crop image";
            this.FormClosed += new FormClosedEventHandler(this.FormImageCrop_FormClosed);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxImage)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
