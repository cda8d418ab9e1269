/*
 * A PictureBox on which the user drags a crop rectangle with the left mouse button; the rectangle
 * is kept in image pixel coordinates and drawn straight into the displayed bitmap. Mouse events
 * convert screen points through CalculateScale, update _selection and raise OnSelectionChanged.
 * Instead of repainting on every move they enable timerRefresh, whose tick disables it and calls
 * Refresh, so moves within one 10 ms interval share one repaint. OnPaint puts back a fresh clone
 * of _originalImage whenever the rectangle changed, so old outlines vanish, then draws the new
 * outline onto it.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace TalsaNix
{
    public class C_PictureBox : PictureBox
    {
        private bool _selecting;
        private Rectangle _selection;
        private double _imageScale;
        private double _scaleX = 1.0f;
        private double _scaleY = 1.0f;
        private double _deltaX;
        private double _deltaY;
        private double _constX = 1.0f;
        private double _constY = 1.0f;
        private Image _originalImage;
        /// <summary>
        /// The rectangle last drawn into the current image; resetting it to Empty forces OnPaint to
        /// restore a clean clone and redraw.
        /// </summary>
        private Rectangle _lastRect = Rectangle.Empty;
        /// <summary>
        /// Clone of _originalImage currently shown in Image, owned by this control.
        /// </summary>
        private Image _clonedImage;
        private Color _colorCrop      = Color.OrangeRed;
        //
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Timer timerRefresh;

        public event EventHandler OnSelectionChanged;

        public C_PictureBox()
            : base()
        {
            InitializeComponent();
        }

        public C_PictureBox(IContainer container)
            : base()
        {
            // Registering with the container lets a designer-owned container dispose this control.
            container.Add(this);
            InitializeComponent();
        }

        [Browsable(true)]
        public Color ColorCrop
        {
            get{ return _colorCrop; }
            set {
                _colorCrop = value;
                //
                _lastRect = Rectangle.Empty;
                // Clearing _lastRect makes the next paint drop the outline drawn in the old
                // colour.
                this.Refresh();
            }
        }

        public Image OriginalImage
        {
            get { return _originalImage; }
            set { _originalImage = value; }
        }

        public Rectangle Selection
        {
            get { return _selection; }
            set
            {
                _selection = value;
                // Setting the selection from code ends any drag in progress and repaints through
                // the timer.
                _selecting = false;
                RefreshOnTimer();
            }
        }
        private void RefreshOnTimer()
        {
            timerRefresh.Enabled = true;
        }
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            //
            if (e.Button == MouseButtons.Left)
            {
                _selecting = true;
                //
                System.Drawing.Point startPoint = CalculateScale(e.X, e.Y);
                // A drag starts as a zero-size rectangle at the press point; width and height may
                // later go negative when dragging up or left, as nothing normalises them.
                _selection = new Rectangle(startPoint, Size.Empty);
                SelectionChanged();
            }
        }
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            //
            if (_selecting)
            {
                Point endEndpoint = CalculateScale(e.X + 3, e.Y + 3);      // +3: need some pixels more to avoid trippings
                //
                _selection.Width = endEndpoint.X - _selection.X;
                _selection.Height = endEndpoint.Y - _selection.Y;
                //
                SelectionChanged();
                //
                RefreshOnTimer();
            }
        }
        /// <summary>
        /// Maps a control point to image pixels, assuming the image is scaled to fit and centred as
        /// PictureBoxSizeMode.Zoom shows it. The scale is the larger of the width and height
        /// ratios, and the centring margin, converted to image pixels, is subtracted. Example: an
        /// 800x600 image in a 400x400 control gives scale 2 and a shown size of 400x300; the
        /// vertical margin of 50 px becomes 100 image px, so mouse (200,200) maps to (400,300).
        /// Results below 0 are clamped to 0, and with no Image the exception is caught and (0,0) is
        /// returned.
        /// </summary>
        private Point CalculateScale(int mouseX, int mouseY)
        {
            Point convPoint = Point.Empty;
            try
            {
                SizeF imageSizeF = SizeF.Empty;
                //
                _scaleX = (double)this.Image.Width  / this.Width;
                _scaleY = (double)this.Image.Height / this.Height;
                double mouseX_f = 0;
                double mouseY_f = 0;
                try
                {
                    if (_scaleY > _scaleX)
                    {
                        _imageScale = _scaleY;
                    }
                    else
                    {
                        _imageScale = _scaleX;
                    }
                    //
                    imageSizeF = new SizeF((float)(this.Image.Width / _imageScale), (float)(this.Image.Height / _imageScale));
                    //
                    _constX = imageSizeF.Width  / this.Width;
                    _constY = imageSizeF.Height / this.Height;
                    //
                    mouseX_f = mouseX;
                    mouseY_f = mouseY;
                    //
                }
                catch { }
                //
                _deltaX = (this.Width - imageSizeF.Width) / 2 * _imageScale;
                _deltaY = (this.Height - imageSizeF.Height) / 2 * _imageScale;
                //
                int x = (int)(mouseX_f * _imageScale - _deltaX);
                int y = (int)(mouseY_f * _imageScale - _deltaY);
                //
                if (x < 0) x = 0;
                if (y < 0) y = 0;
                //
                convPoint = new Point(x, y);
                //
            }
            catch
            {
            }
            return convPoint;
        }
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            _selecting = false;
            SelectionChanged();
        }
        protected override void OnPaint(PaintEventArgs pe)
        {
            try
            {
                // The first image seen becomes the copy that all later restores clone from.
                if (_originalImage == null && this.Image != null)
                {
                    _originalImage = (Image)this.Image.Clone();
                }
                // DrawRectangle outlines a box one pixel wider and taller than its size, so width
                // and height are reduced by one to keep the outline inside the selection.
                Rectangle drawRectangle = _selection;
                drawRectangle.Width--;
                drawRectangle.Height--;
                //
                if (_lastRect != drawRectangle && _originalImage != null)
                {
                    Image previousImage = this.Image;
                    this.Image = (Image)_originalImage.Clone();
                    if (previousImage != null && previousImage == _clonedImage)
                    {
                        previousImage.Dispose();
                    }
                    _clonedImage = this.Image;
                }
                //
                base.OnPaint(pe);
                Pen penRect = new Pen(_colorCrop);
                //
                if (this.Image != null)
                {
                    // The outline goes into the bitmap's pixels, not onto the screen, so it stays
                    // in this.Image until the next restore.
                    using (Graphics g = Graphics.FromImage(this.Image))
                    {
                        g.DrawRectangle(penRect, drawRectangle);
                        _lastRect = drawRectangle;
                    }
                }
            }
            catch
            {
            }
        }
        public void SelectionChanged()
        {
            if (OnSelectionChanged != null)
            {
                OnSelectionChanged(this, new EventArgs());
            }
        }
        private void timerRefresh_Tick(object sender, EventArgs e)
        {
            // Disabling first makes the timer one-shot, so each burst of RefreshOnTimer calls
            // yields a single Refresh.
            timerRefresh.Enabled = false;
            this.Refresh();
        }
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Creates timerRefresh inside components so Dispose releases it; the timer starts enabled,
        /// so one refresh follows shortly after construction.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.timerRefresh = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            //
            // timerRefresh
            // 
            this.timerRefresh.Enabled = true;
            this.timerRefresh.Interval = 10;
            this.timerRefresh.Tick += new System.EventHandler(this.timerRefresh_Tick);

            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            //
            this.ResumeLayout(false);
        }

        #endregion
    }
}
