/*
 * Dialog for choosing an image by path or URL and, for local files, cropping, resizing and
 * converting it, with a delayed preview. Path edits, combo changes and size edits all restart the
 * timer through Preview, and each tick runs ResizeImage(false) to redraw the preview box. The OK
 * button runs ResizeImage(true), which writes the result to a new temporary folder and points
 * ImageUrl at it. Shared state ties these together: _sourceImage is loaded once per path change,
 * _selecteItem and _selectedFormat come from the combos, and Crop and TagSize decide which size
 * the numeric boxes and GetTargetSize use.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using HtmlEditorClassLibrary;
using System.Drawing.Imaging;
using System.IO;

namespace TalsaNix
{
  public partial class FormInsertImage : I_Form
  {
    /// <summary>
    /// Choices offered in the resize combo. ResizeImage turns ToSize, Inside, MaxWidth and
    /// MaxHeight into the C_ImageResizer mode of the same name, HtmlSize into ToSize and
    /// InsideHtmlSize into Inside, and resizes for None only when a crop is set.
    /// </summary>
    public enum TResizeMode
    {
      None, HtmlSize, InsideHtmlSize, ToSize, Inside, MaxWidth, MaxHeight 
    }

    /// <summary>
    /// Holds the path box text from the last ResizeImage call; after a successful save it becomes
    /// the written temp file, so ImageUrl returns that file.
    /// </summary>
    private string _imageUrl;
    /// <summary>
    /// Resize combo entry last selected; its Value picks the branch in ResizeImage. Before any
    /// selection it is the default pair, whose Value is None.
    /// </summary>
    private KeyValuePair<string, TResizeMode> _selecteItem;
    /// <summary>
    /// A null value is the "auto" entry, meaning the output format is chosen from the source
    /// image's RawFormat.
    /// </summary>
    private ImageFormat _selectedFormat;

    /// <summary>
    /// Loaded from disk once per path change, then reused by every preview, every save and the
    /// aspect-ratio math in the size handlers.
    /// </summary>
    private Image _sourceImage;

    /// <summary>
    /// Set by textBoxPath_TextChanged and cleared by ResizeImage before it reads the file, so the
    /// file is read only on the first preview or save after the path changes.
    /// </summary>
    private bool _loadSourceImage;
    /// <summary>
    /// Designer text of labelOriginalSize, kept so each update appends the dimensions to that text
    /// rather than to the previous dimensions.
    /// </summary>
    private string _labelOriginalSizeSaved;

    /// <summary>
    /// Reentrancy guards for the two size boxes: when the proportional lock lets one handler set
    /// the other box, the other box's ValueChanged sees the flag and does nothing, so the two never
    /// keep setting each other.
    /// </summary>
    private bool _heightIsChanging; 
    private bool _withIsChanging; 

    public FormInsertImage()
    {
      try
      {
        InitializeComponent();

        // Captured before anything changes the label text.
        _labelOriginalSizeSaved = labelOriginalSize.Text;

        I_FormUtils.SetColorLineOnControl(this, null);
        I_FormUtils.SetColorLineOnControl(this, groupBoxResize);

        // Keys are the display texts and values are the modes; the handlers cast SelectedItem back
        // to KeyValuePair<string, TResizeMode>. Two resources with the same text would make Add
        // throw, and the catch below would show it.
        Dictionary<string, TResizeMode> list = new Dictionary<string, TResizeMode>();
        list.Add(Properties.Resources.ImageSizeNone, TResizeMode.None);
        list.Add(Properties.Resources.ImageSizeTo, TResizeMode.ToSize);
        list.Add(Properties.Resources.ImageSizeInside, TResizeMode.Inside);
        list.Add(Properties.Resources.ImageSizeMaxWidth, TResizeMode.MaxWidth);
        list.Add(Properties.Resources.ImageSizeMaxHeight, TResizeMode.MaxHeight);
        list.Add(Properties.Resources.ImageSizeToHtml, TResizeMode.HtmlSize);
        list.Add(Properties.Resources.ImageSizeInsideHtml, TResizeMode.InsideHtmlSize);

        this.comboBoxResizeMode.DisplayMember = "Key";
        this.comboBoxResizeMode.ValueMember = "Value";
        this.comboBoxResizeMode.DataSource = new BindingSource(list, null);
        
        Dictionary<string, ImageFormat> formats = new Dictionary<string, ImageFormat>();
        // The null value is the "auto" entry that ResizeImage reads as "keep a format derived from
        // the source".
        formats.Add(Properties.Resources.ImageFormatAuto, null);
        formats.Add(ImageFormat.Jpeg.ToString().ToUpper() + string.Format(" ({0})", Properties.Resources.Recommended), ImageFormat.Jpeg);
        formats.Add(ImageFormat.Png.ToString().ToUpper(), ImageFormat.Png);
        formats.Add(ImageFormat.Gif.ToString().ToUpper(), ImageFormat.Gif);
        formats.Add(ImageFormat.Icon.ToString().ToUpper(), ImageFormat.Icon);
        formats.Add(ImageFormat.Wmf.ToString().ToUpper(), ImageFormat.Wmf);
      
        this.comboBoxFormat.DisplayMember = "Key";
        this.comboBoxFormat.ValueMember = "Value";
        this.comboBoxFormat.DataSource = new BindingSource(formats, null);

        // The proportional lock stays hidden until both size boxes are visible;
        // numericUpDownWidth_VisibleChanged keeps it in step.
        checkBoxProportionally.Visible = false;

        // Save waits until CheckUri accepts the path, and the "to cropped" box waits until Crop is
        // non-empty.
        buttonSave.Enabled = false;
        checkBoxToCropped.Enabled = false;
        panelResize.Visible = false;
      }
      catch (Exception e)
      {
        C_Exception.ShowException(e, true);
      }
    }

    #region properties ***********************************************************************

    private Rectangle _crop = Rectangle.Empty;
    /// <summary>
    /// The setter enables the "to cropped" box and shows the cropped size only when the crop is
    /// non-empty. The label reads the resource text followed by the size, e.g. a 120 by 80 crop
    /// shows "120x80".
    /// </summary>
    public Rectangle Crop
    {
        get { return _crop; }
        set 
        { 
            _crop = value;
            checkBoxToCropped.Enabled = _crop != Rectangle.Empty;
            labelCroppedSize.Visible = _crop != Rectangle.Empty;
            try
            {
                labelCroppedSize.Text = string.Format(Properties.Resources.ImageCroppedSize + " {0}x{1}", _crop.Width, _crop.Height);
            }
            catch { }
        }
    }

    /// <summary>
    /// Write-only; shows or hides the label, box and unit label together. Changing the box's
    /// visibility fires VisibleChanged, which updates the proportional lock.
    /// </summary>
    public bool WidthVisible
    {
        set 
        { 
            labelWidth.Visible = value;
            numericUpDownWidth.Visible = value;
            labelPixelsWidth.Visible = value;
        }
    }

    public bool HeightVisible
    {
        set
        {
            labelHeight.Visible = value;
            numericUpDownHeight.Visible = value;
            labelPixelsHeight.Visible = value;
        }
    }


    private Size _sourceImageSize = Size.Empty;
    /// <summary>
    /// The label shows the loaded image's dimensions. When TagSize is empty, the boxes are reset to
    /// the crop size if a crop is set and to the given size otherwise. Setting them fires their
    /// ValueChanged handlers. For an 800x600 image with no crop the boxes become 800 and 600.
    /// </summary>
    public Size SourceImageSize
    {
        get { return _sourceImageSize; }
        set 
        {
            _sourceImageSize = value;
            
            try
            {
                if (_sourceImage != null)
                {
                    labelOriginalSize.Text = string.Format(_labelOriginalSizeSaved + " ({0}x{1})", _sourceImage.Width, _sourceImage.Height);
                }
            }
            catch { }

            if (TagSize == Size.Empty)
            {
                if (Crop == Rectangle.Empty)
                {
                    numericUpDownWidth.Value = _sourceImageSize.Width;
                    numericUpDownHeight.Value = _sourceImageSize.Height;
                }
                else
                {
                    numericUpDownWidth.Value = Crop.Width;
                    numericUpDownHeight.Value = Crop.Height;
                }
            }
        }
    }

    private Size _tagSize = Size.Empty;
    /// <summary>
    /// Writes both parts into the size boxes every time it is set. A non-empty TagSize stops
    /// SourceImageSize from overwriting the boxes and is the size GetTargetSize returns for the
    /// HTML modes.
    /// </summary>
    public Size TagSize
    {
        get { return _tagSize; }
        set 
        {
            _tagSize = value;
            numericUpDownWidth.Value = (decimal)_tagSize.Width;
            numericUpDownHeight.Value = (decimal)_tagSize.Height;
        }
    }

    private Size _newSize = Size.Empty;
    /// <summary>
    /// Updated by both size handlers and, on save, set to the final image size, or to zero when no
    /// image came out.
    /// </summary>
    public Size NewSize
    {
        get { return _newSize; }
        set { _newSize = value; }
    }
    
    /// <summary>
    /// Setting this writes the path box, so TextChanged runs: the crop is cleared, the source is
    /// marked for reload and both combos go back to their first entries.
    /// </summary>
    public string ImageUrl
    {
        get { return _imageUrl; }
        set
        {
          _imageUrl = value;
          textBoxPath.Text = _imageUrl;
        }
    }

    private bool _isLocalPath = true;
    /// <summary>
    /// Recomputed from the path text by each CheckUri call.
    /// </summary>
    public bool IsLocalPath
    {
      get { return _isLocalPath; }
    }

    #endregion

    /// <summary>
    /// Runs the resize with saving on; the result is shown and its size is stored in NewSize. The
    /// button's DialogResult is OK, so the dialog closes after this handler.
    /// </summary>
    private void buttonSave_Click(object sender, EventArgs e)
    {
      try
      {
          c_PictureBoxPreview.Image = ResizeImage(true);
          NewSize = default(Size);
          if (c_PictureBoxPreview.Image != null)
          {
              NewSize = c_PictureBoxPreview.Image.Size;
          }
      }
      catch (Exception ex)
      {
        C_Exception.ShowException(ex, true);
      }
    }

    /// <summary>
    /// Returns null when the file cannot be loaded, the source image itself when no resize applies
    /// (None without a crop), or a new resized image otherwise. A file is written only when
    /// saveToDisk is set and a new image came out.
    /// </summary>
    private Image ResizeImage(bool saveToDisk)
    {
        // Reset before CheckUri recomputes it from the current text.
        _isLocalPath = true;
        Image imgThis = null;
        try
        {
            _imageUrl = textBoxPath.Text;
            CheckUri();
            if (_isLocalPath)
            {
                if (_loadSourceImage)
                {
                    // Cleared before loading, so a path that fails to load is not tried again
                    // until the text changes.
                    _loadSourceImage = false;
                    try
                    {
                        _sourceImage = null;
                        // Setting a zero size first resets the boxes (when TagSize is empty)
                        // before the real size is applied below.
                        SourceImageSize = default(Size);
                        _sourceImage = Image.FromFile(textBoxPath.Text);
                    }
                    catch
                    {
                        // Leaves _sourceImage null, so previews stay empty for this path.
                        return null;
                    }

                    try
                    {
                        SourceImageSize = _sourceImage.Size;
                    }
                    catch { }

                }

                imgThis = _sourceImage;

                if (_sourceImage != null)
                {
                    Size newSize = new Size((int)numericUpDownWidth.Value, (int)numericUpDownHeight.Value);

                    // A new folder name from a random file name plus ".idata" on each call, so
                    // repeated saves never overwrite earlier output.
                    string tempDirPath = Path.GetTempPath() + @"EvraLia\" + Application.ProductName + @"\ResizeImage\img_" + Path.GetFileNameWithoutExtension(Path.GetRandomFileName()) + ".idata\\";

                    // JPEG is the default. In auto mode JPEG, PNG, GIF, WMF and ICO sources keep
                    // their format, BMP, MemoryBmp and TIFF become JPEG, and any other format
                    // stays JPEG.
                    ImageFormat newImageFormat = ImageFormat.Jpeg;
                    string newImageExtension = ".jpg";
                    if (_selectedFormat == null)
                    {
                        if (ImageFormat.Jpeg.Equals(_sourceImage.RawFormat))
                        {
                            newImageExtension = ".jpg";
                            newImageFormat = ImageFormat.Jpeg;
                        }
                        else if (ImageFormat.Png.Equals(_sourceImage.RawFormat))
                        {
                            newImageExtension = ".png";
                            newImageFormat = ImageFormat.Png;
                        }
                        else if (ImageFormat.Gif.Equals(_sourceImage.RawFormat))
                        {
                            newImageExtension = ".gif";
                            newImageFormat = ImageFormat.Gif;
                        }
                        else if (ImageFormat.Wmf.Equals(_sourceImage.RawFormat))
                        {
                            newImageExtension = ".wmf";
                            newImageFormat = ImageFormat.Wmf;
                        }
                        else if (ImageFormat.Bmp.Equals(_sourceImage.RawFormat))
                        {
                            newImageExtension = ".jpg";
                            newImageFormat = ImageFormat.Jpeg;
                        }
                        else if (ImageFormat.MemoryBmp.Equals(_sourceImage.RawFormat))
                        {
                            newImageExtension = ".jpg";
                            newImageFormat = ImageFormat.Jpeg;
                        }
                        else if (ImageFormat.Tiff.Equals(_sourceImage.RawFormat))
                        {
                            newImageExtension = ".jpg";
                            newImageFormat = ImageFormat.Jpeg;
                        }
                        else if (ImageFormat.Icon.Equals(_sourceImage.RawFormat))
                        {
                            newImageExtension = ".ico";
                            newImageFormat = ImageFormat.Icon;
                        }
                    }
                    else
                    {
                        newImageFormat = _selectedFormat;
                        // The extension is the lowercased format name, e.g. Png gives ".png" and
                        // Jpeg gives ".jpeg".
                        newImageExtension = "." + _selectedFormat.ToString().ToLower();
                    }

                    // The output keeps the source base name, e.g. cat.bmp in auto mode becomes
                    // cat.jpg inside the temporary folder.
                    string savePath = tempDirPath + Path.GetFileNameWithoutExtension(textBoxPath.Text) + newImageExtension;
                    Directory.CreateDirectory(tempDirPath);

                    // The HTML modes take their size from GetTargetSize; the other modes use the
                    // numeric boxes read above. Every call passes Crop so the resizer can use it.
                    switch (_selecteItem.Value)
                    {
                        case TResizeMode.None:
                            if (Crop != Rectangle.Empty)
                            {
                                newSize = GetTargetSize();
                                imgThis = C_ImageResizer.ResizeImage(_sourceImage, newSize.Width, newSize.Height, Crop, C_ImageResizer.TResizeMode.ToSize);
                            }
                            break;

                        case TResizeMode.HtmlSize:
                            newSize = GetTargetSize();
                            imgThis = C_ImageResizer.ResizeImage(_sourceImage, newSize.Width, newSize.Height, Crop, C_ImageResizer.TResizeMode.ToSize);
                            break;

                        case TResizeMode.InsideHtmlSize:
                            newSize = GetTargetSize();
                            imgThis = C_ImageResizer.ResizeImage(_sourceImage, newSize.Width, newSize.Height, Crop, C_ImageResizer.TResizeMode.Inside);
                            break;

                        case TResizeMode.ToSize:
                            imgThis = C_ImageResizer.ResizeImage(_sourceImage, newSize.Width, newSize.Height, Crop, C_ImageResizer.TResizeMode.ToSize);
                            break;

                        case TResizeMode.Inside:
                            imgThis = C_ImageResizer.ResizeImage(_sourceImage, newSize.Width, newSize.Height, Crop, C_ImageResizer.TResizeMode.Inside);
                            break;

                        case TResizeMode.MaxWidth:
                            imgThis = C_ImageResizer.ResizeImage(_sourceImage, newSize.Width, newSize.Height, Crop, C_ImageResizer.TResizeMode.MaxWidth);
                            break;

                        case TResizeMode.MaxHeight:
                            imgThis = C_ImageResizer.ResizeImage(_sourceImage, newSize.Width, newSize.Height, Crop, C_ImageResizer.TResizeMode.MaxHeight);
                            break;
                    }

                    // A reference comparison: when the source comes back unchanged nothing is
                    // written and _imageUrl stays the typed path.
                    if (saveToDisk && _sourceImage != imgThis)
                    {
                        if (imgThis != null)
                        {
                            imgThis.Save(savePath, newImageFormat);
                            _imageUrl = savePath;
                        }
                    }
                }
            }
        }
        catch (Exception ex)
        {
            C_Exception.ShowException(ex, true);
        }
        return imgThis;
    }

    /// <summary>
    /// With no TagSize, an 800x600 source gives 800x600, or 200x100 when a 200x100 crop is set.
    /// With a TagSize of 300x200 it gives 300x200, or the crop size when "to cropped" is checked.
    /// </summary>
    private Size GetTargetSize()
    {
        Size size = Size.Empty;
        if (TagSize == Size.Empty)
        {
            size = SourceImageSize;
            if (Crop != Rectangle.Empty)
            {
                size = Crop.Size;
            }
        }
        else
        {
            if (checkBoxToCropped.Checked)
            {
                size = Crop.Size;
            }
            else
            {
                size = TagSize;
            }
        }
        return size;
    }


    /// <summary>
    /// Fills the dialog with the current file name and folder; the empty catch ignores text that
    /// Path cannot split. Choosing a file writes the path box, which starts the reload.
    /// </summary>
    private void buttonBrowse_Click(object sender, EventArgs e)
    {
        try
        {
            if (!string.IsNullOrEmpty(this.textBoxPath.Text))
            {
                this.openFileDialog.FileName = System.IO.Path.GetFileName(this.textBoxPath.Text);
                this.openFileDialog.InitialDirectory = System.IO.Path.GetDirectoryName(this.textBoxPath.Text);
            }
            else
            {
                this.openFileDialog.FileName = null;
                this.openFileDialog.FilterIndex = 1;
            }
        }
        catch { }

        if (this.openFileDialog.ShowDialog() == DialogResult.OK)
        {
            this.textBoxPath.Text = this.openFileDialog.FileName;
        }
    }

    private void FormInsertImage_Load(object sender, EventArgs e)
    {
      
    }

    /// <summary>
    /// Puts the caret in the path box as soon as the dialog appears.
    /// </summary>
    private void FormInsertImage_Shown(object sender, EventArgs e)
    {
        this.textBoxPath.Focus();
    }

    /// <summary>
    /// Hides the size fields, disables the change-size box and enables format and crop, then
    /// enables only what the chosen mode uses. None disables the format choice, and HtmlSize leaves
    /// change-size disabled. A preview is queued in every case.
    /// </summary>
    private void comboBoxResizeMode_SelectedIndexChanged(object sender, EventArgs e)
    {
      try
      {
        if (comboBoxResizeMode.SelectedItem != null)
        {
          _selecteItem = (KeyValuePair<string, TResizeMode>)comboBoxResizeMode.SelectedItem;

          this.WidthVisible = false;
          this.HeightVisible = false;
          checkBoxChangeSize.Enabled = false;
          comboBoxFormat.Enabled = true;
          buttonCrop.Enabled = true;

          switch (_selecteItem.Value)
          {
            case TResizeMode.None:
              checkBoxChangeSize.Enabled = true;
              comboBoxFormat.Enabled = false;
              break;
            case TResizeMode.ToSize:
            case TResizeMode.Inside:
              this.WidthVisible = true;
              this.HeightVisible = true;
              checkBoxChangeSize.Enabled = true;
              break;
            case TResizeMode.MaxWidth:
              this.WidthVisible = true;
              checkBoxChangeSize.Enabled = true;
              break;
            case TResizeMode.MaxHeight:
              this.HeightVisible = true;
              checkBoxChangeSize.Enabled = true;
              break;
            case TResizeMode.InsideHtmlSize:
              checkBoxChangeSize.Enabled = true;
              break;
          }
        }

        Preview();
      }
      catch { }
    }

    /// <summary>
    /// With the lock on, an 800x600 source gives a ratio of 0.75, so a width of 400 sets the height
    /// to 300; the int cast truncates, so 401 gives 300.75 and then 300. The NewSize width follows
    /// the box.
    /// </summary>
    private void numericUpDownWidth_ValueChanged(object sender, EventArgs e)
    {
        try
        {
            if (!_heightIsChanging)
            {
                _withIsChanging = true;
                if (checkBoxProportionally.Visible
                    && checkBoxProportionally.Checked
                    && _sourceImage != null)
                {
                    Image originalImage = _sourceImage;
                    double originalAspectRatio1 = (double)originalImage.Height / (double)originalImage.Width;

                    numericUpDownHeight.Value = (int)((double)numericUpDownWidth.Value * originalAspectRatio1);
                }

                NewSize = new Size(Convert.ToInt32(numericUpDownWidth.Value), NewSize.Height);

                Preview();
            }
        }
        catch
        {
        }
        finally
        {
            _withIsChanging = false;
        }
    }

    /// <summary>
    /// Mirror of the width handler using width over height: for 800x600, a height of 300 sets the
    /// width to 400.
    /// </summary>
    private void numericUpDownHeight_ValueChanged(object sender, EventArgs e)
    {
        try
        {
            if (!_withIsChanging)
            {
                _heightIsChanging = true;
                if (checkBoxProportionally.Visible
                    && checkBoxProportionally.Checked
                    && _sourceImage != null)
                {
                    Image originalImage = _sourceImage;
                    double originalAspectRatio1 = (double)originalImage.Width / (double)originalImage.Height;
                    numericUpDownWidth.Value = (int)((double)numericUpDownHeight.Value * originalAspectRatio1);
                }

                NewSize = new Size(NewSize.Width, Convert.ToInt32(numericUpDownHeight.Value));

                Preview();
            }
        }
        catch
        {
        }
        finally
        {
            _heightIsChanging = false;
        }
    }

    /// <summary>
    /// Order: clear the crop, flag the reload, put both combos back on their first entries (whose
    /// handlers run too), then check the path and queue a preview.
    /// </summary>
    private void textBoxPath_TextChanged(object sender, EventArgs e)
    {
      Crop = Rectangle.Empty;
      _loadSourceImage = true;
      try
      {
        comboBoxResizeMode.SelectedIndex = 0;
        comboBoxFormat.SelectedIndex = 0;
      }
      catch { }
      CheckUri();
      Preview();
    }

    /// <summary>
    /// Debounce: turning the 500 ms timer off and on restarts it, so a burst of edits gives one
    /// ResizeImage call 500 ms after the last one.
    /// </summary>
    private void Preview()
    {
      timerPreview.Enabled = false;
      timerPreview.Enabled = true;
    }

    /// <summary>
    /// An absolute URI is accepted and is local only if it is a file URI, so an http address
    /// enables save but hides the resize panel. Text that Uri rejects counts as local when it has a
    /// file name part: "a.png" passes, while "C:\img\" and "" leave save disabled.
    /// </summary>
    private void CheckUri()
    {
      _isLocalPath = false;
      buttonSave.Enabled = false;
      try
      {
        Uri uri = new Uri(textBoxPath.Text);
        _isLocalPath = uri.IsFile;
        buttonSave.Enabled = true;
      }
      catch 
      {
        try
        {
          string fileName = Path.GetFileName(textBoxPath.Text);
          buttonSave.Enabled = !string.IsNullOrEmpty(fileName);
          _isLocalPath = buttonSave.Enabled;
        }
        catch { }
      }

      panelResize.Visible = _isLocalPath;
      buttonCrop.Visible = _isLocalPath;
    }

    /// <summary>
    /// Casts the entry back to its pair; a null Value selects auto format.
    /// </summary>
    private void comboBoxFormat_SelectedIndexChanged(object sender, EventArgs e)
    {
      try
      {
        if (comboBoxFormat.SelectedItem != null)
        {
          var selectedItem = (KeyValuePair<string, System.Drawing.Imaging.ImageFormat>)comboBoxFormat.SelectedItem;
          _selectedFormat = selectedItem.Value;
          Preview();
        }
      }
      catch (Exception ex)
      {
        C_Exception.ShowException(ex, true);
      }
    }

    /// <summary>
    /// Opens the crop dialog on the current path, starting from any existing crop. On OK the boxes
    /// take the crop size when there is no TagSize or "to cropped" is checked, and the source size
    /// otherwise.
    /// </summary>
    private void buttonCrop_Click(object sender, EventArgs e)
    {
      if (!string.IsNullOrEmpty(textBoxPath.Text))
      {
        var frm = new FormImageCrop();
        frm.SourcePath = textBoxPath.Text;
        if (Crop != Rectangle.Empty)
        {
          frm.Crop = Crop;
        }

        if (frm.ShowDialog(this) == DialogResult.OK)
        {
          Crop = frm.Crop;
          if (TagSize == Size.Empty || checkBoxToCropped.Checked)
          {
            numericUpDownWidth.Value = Crop.Width;
            numericUpDownHeight.Value = Crop.Height;
          }
          else
          {
            numericUpDownWidth.Value = SourceImageSize.Width;
            numericUpDownHeight.Value = SourceImageSize.Height;
          }
          Preview();
        }
      }
    }

    /// <summary>
    /// One-shot: the timer disables itself first. The result is centered when it fits the box and
    /// zoomed otherwise, e.g. 300x200 in a 400x300 box is centered and 800x600 is zoomed.
    /// </summary>
    private void timerPreview_Tick(object sender, EventArgs e)
    {
        timerPreview.Enabled = false;
        try
        {
            c_PictureBoxPreview.Image = null;
            if (!string.IsNullOrEmpty(textBoxPath.Text))
            {
                c_PictureBoxPreview.Image = ResizeImage(false);
                if (c_PictureBoxPreview.Image != null)
                {
                    if (c_PictureBoxPreview.Image.Width <= c_PictureBoxPreview.Width
                        && c_PictureBoxPreview.Image.Height <= c_PictureBoxPreview.Height)
                    {
                        c_PictureBoxPreview.SizeMode = PictureBoxSizeMode.CenterImage;
                    }
                    else
                    {
                        c_PictureBoxPreview.SizeMode = PictureBoxSizeMode.Zoom;
                    }
                }
            }
        }
        catch
        {
        }
    }

    /// <summary>
    /// GetTargetSize already reads the checkbox, so checked with a crop gives the crop size and
    /// unchecked gives TagSize, or the source or crop size when there is no TagSize.
    /// </summary>
    private void checkBoxToCropped_CheckedChanged(object sender, EventArgs e)
    {
        Size size = GetTargetSize();
        if (checkBoxToCropped.Checked)
        {
            if (Crop != Rectangle.Empty)
            {
                numericUpDownWidth.Value = Crop.Width;
                numericUpDownHeight.Value = Crop.Height;
            }
            else
            {
                numericUpDownWidth.Value = size.Width;
                numericUpDownHeight.Value = size.Height;
            }
        }
        else
        {
            numericUpDownWidth.Value = size.Width;
            numericUpDownHeight.Value = size.Height;
        }
    }

    /// <summary>
    /// Handles VisibleChanged for both boxes; the lock shows only when both are visible, which
    /// happens in the ToSize and Inside modes.
    /// </summary>
    private void numericUpDownWidth_VisibleChanged(object sender, EventArgs e)
    {
        checkBoxProportionally.Visible = numericUpDownWidth.Visible && numericUpDownHeight.Visible;
    }
  }
}
