/*
 * A flat Button used as a coloured tile. MetroColor maps a name to a fixed background. SetBorder
 * picks the border from BorderColor, or from MouseOverBorderColor while hovered, and falls back to
 * the background when the chosen colour is not opaque. The mouse handlers flip IsMouseOver, and a
 * press shows ClickBorderColor until the click or a leave recomputes the border. MetroSizeType and
 * PictureBoxBigImage together decide whether the big picture replaces Image.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace UsLibMetro
{
    /// <summary>
    /// Flat coloured tile of the main window. The tile colour comes from MetroColor, the border
    /// follows the mouse (BorderColor, MouseOverBorderColor, ClickBorderColor) and the big picture
    /// is shown in place of Image when one is set.
    /// </summary>
    public class C_MetroButton : Button
    {
        public enum MetroColorNames { Lime, MediumBlue, Purple, Crimson, Maroon, DarkPurple, Teal }
        public enum MetroSizeMode { Small, Big }

        /// <summary>
        /// Teal is reached through the default branch of GetMetroColor.
        /// </summary>
        private MetroColorNames _metroColor = MetroColorNames.Teal;
        private MetroSizeMode _metroSizeType = MetroSizeMode.Small;
        private Color _borderColor = Color.Transparent;
        private Color _mouseOverBorderColor = Color.Transparent;
        private Color _clickBorderColor = Color.Transparent;
        private Image _pictureBoxBigImage = null;
        private bool _isMouseOver = false;
        private bool _focusOnClick = false;
        private bool _rememberLastSelected = false;
        private ContentAlignment _labelTitleAlign = ContentAlignment.TopLeft;
        private ContentAlignment _labelDescriptionAlign = ContentAlignment.TopLeft;
        private ContentAlignment _labelBottomAlign = ContentAlignment.MiddleLeft;

        public C_MetroButton()
        {
            this.FlatStyle = FlatStyle.Flat;
            this.TextAlign = _labelTitleAlign;
            this.ImageAlign = ContentAlignment.MiddleCenter;
            // Setting BackColor already runs SetBorder through OnBackColorChanged, so the border
            // starts in the tile colour.
            this.BackColor = GetMetroColor(_metroColor);
            this.ForeColor = Color.White;
            // Without this, visual styles would paint over BackColor.
            this.UseVisualStyleBackColor = false;
        }

        #region properties
        /// <summary>
        /// Any name without its own case, Teal included, gets the default colour.
        /// </summary>
        private static Color GetMetroColor(MetroColorNames name)
        {
            switch (name)
            {
                case MetroColorNames.Lime: return Color.FromArgb(0, 152, 25);
                case MetroColorNames.MediumBlue: return Color.FromArgb(42, 128, 238);
                case MetroColorNames.Purple: return Color.FromArgb(84, 53, 174);
                case MetroColorNames.Crimson: return Color.FromArgb(181, 27, 68);
                case MetroColorNames.Maroon: return Color.FromArgb(110, 21, 94);
                case MetroColorNames.DarkPurple: return Color.FromArgb(38, 9, 48);
                default: return Color.FromArgb(0, 81, 101);
            }
        }

        public MetroColorNames MetroColor
        {
            get { return _metroColor; }
            set
            {
                _metroColor = value;
                // Through OnBackColorChanged this also reruns SetBorder, so a border that falls
                // back to the tile colour follows the new one.
                this.BackColor = GetMetroColor(value);
            }
        }

        public MetroSizeMode MetroSizeType
        {
            get { return _metroSizeType; }
            // Switching back to Small does not restore the earlier Image; SetImage only ever sets
            // the big picture.
            set { _metroSizeType = value; SetImage(); }
        }

        /// <summary>The picture of a big tile; a small tile shows Image.</summary>
        public Image PictureBoxBigImage
        {
            get { return _pictureBoxBigImage; }
            set { _pictureBoxBigImage = value; SetImage(); }
        }

        public Color BorderColor
        {
            get { return _borderColor; }
            set { _borderColor = value; SetBorder(); }
        }

        /// <summary>
        /// Stored directly in FlatAppearance, not in a field.
        /// </summary>
        public int BorderSizeFlat
        {
            get { return this.FlatAppearance.BorderSize; }
            set { this.FlatAppearance.BorderSize = value; }
        }

        public Color MouseOverBorderColor
        {
            get { return _mouseOverBorderColor; }
            set { _mouseOverBorderColor = value; SetBorder(); }
        }

        public Color ClickBorderColor
        {
            get { return _clickBorderColor; }
            set { _clickBorderColor = value; SetBorder(); }
        }

        /// <summary>
        /// Hidden from the designer; set by the mouse handlers, and each set recomputes the border.
        /// </summary>
        [Browsable(false)]
        public bool IsMouseOver
        {
            get { return _isMouseOver; }
            set { _isMouseOver = value; SetBorder(); }
        }

        public bool FocusOnClick
        {
            get { return _focusOnClick; }
            set { _focusOnClick = value; }
        }

        public bool RememberLastSelected
        {
            get { return _rememberLastSelected; }
            set { _rememberLastSelected = value; }
        }

        public ContentAlignment LabelTitleAlign
        {
            get { return _labelTitleAlign; }
            // Also applied to the button's own TextAlign, so the title moves at once.
            set { _labelTitleAlign = value; this.TextAlign = value; }
        }

        public ContentAlignment LabelDescriptionAlign
        {
            get { return _labelDescriptionAlign; }
            set { _labelDescriptionAlign = value; }
        }

        public ContentAlignment LabelBottomAlign
        {
            get { return _labelBottomAlign; }
            set { _labelBottomAlign = value; }
        }
        #endregion properties

        #region methods
        private void SetImage()
        {
            // Needs both a Big size and a picture; in any other case Image is left as it is.
            if (_metroSizeType == MetroSizeMode.Big && _pictureBoxBigImage != null)
            {
                this.Image = _pictureBoxBigImage;
            }
        }

        private void SetBorder()
        {
            Color color = _borderColor;
            // A Transparent MouseOverBorderColor means hovering does not change the border.
            if (_isMouseOver && _mouseOverBorderColor != Color.Transparent) { color = _mouseOverBorderColor; }
            // A flat border cannot be transparent: the tile colour stands for it.
            if (color.A < 255) { color = this.BackColor.A < 255 ? Color.WhiteSmoke : this.BackColor; }
            // E.g. a Transparent BorderColor (alpha 0) on a Teal tile: the colour falls back to
            // the opaque tile colour, so the border blends in.
            this.FlatAppearance.BorderColor = color;
        }

        /// <summary>
        /// Any background change reruns SetBorder, so a fallback border keeps matching the tile.
        /// </summary>
        protected override void OnBackColorChanged(EventArgs e)
        {
            base.OnBackColorChanged(e);
            SetBorder();
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            // Set before base, so the border has already changed when MouseEnter handlers run.
            this.IsMouseOver = true;
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            this.IsMouseOver = false;
            base.OnMouseLeave(e);
        }

        protected override void OnMouseDown(MouseEventArgs mevent)
        {
            // Written straight to FlatAppearance, bypassing SetBorder. If the mouse is released
            // outside, no click follows, and the leave resets the border.
            if (_clickBorderColor != Color.Transparent) { this.FlatAppearance.BorderColor = _clickBorderColor; }
            base.OnMouseDown(mevent);
        }

        protected override void OnClick(EventArgs e)
        {
            if (_focusOnClick) { this.Focus(); }
            // Replaces the press colour with the normal or hover border.
            SetBorder();
            base.OnClick(e);
        }
        #endregion methods
    }
}
