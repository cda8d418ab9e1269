/*
 * Builds a WinForms tile for one System.Net.Mail attachment. The constructor stores the attachment
 * and the hide-inline flag, creates the child controls, then labels the link with the name from
 * GetAttachmentFileName. Clicks on the link label and on the picture box both go to one handler,
 * which raises OnAttachmentClick with the tile itself. The picture box starts hidden and empty;
 * nothing here sets its image or shows it, while DisposeAll frees any image it holds.
 */
using System;
using System.Drawing;
using System.Net.Mail;
using System.Windows.Forms;

namespace EasyEmailClassLibrary
{
    /// <summary>
    /// One attachment tile of C_AttachmentsPanel: a check box with the file name to select it, an
    /// image preview, and a click on the name that raises OnAttachmentClick.
    /// </summary>
    public class C_Attachment : UserControl
    {
        /// <summary>
        /// Carries the clicked tile, so a handler can reach its Attachment and its public check
        /// box.
        /// </summary>
        public class TEventHandlerArgs
        {
            C_Attachment _attachment;

            public TEventHandlerArgs(C_Attachment attachment)
            {
                _attachment = attachment;
            }

            public C_Attachment Attachment
            {
                get { return _attachment; }
            }
        }

        public delegate void EventHandlerAttachmentClick(TEventHandlerArgs args);
        public event EventHandlerAttachmentClick OnAttachmentClick;

        public CheckBox checkBoxAttachment;
        public PictureBox pictureBoxImage;
        private LinkLabel linkLabelName;
        private Attachment _attachment;
        private bool _hideInline;
        private bool _readOnly;

        public C_Attachment(Attachment attachment, bool hideInline)
        {
            _attachment = attachment;
            _hideInline = hideInline;
            // Must run before the label text is set, because linkLabelName is created inside
            // InitializeComponent.
            InitializeComponent();
            linkLabelName.Text = GetAttachmentFileName(attachment);
        }

        /// <summary>
        /// The attachment's name: its Name, else the file name of its Content-Disposition, else the
        /// name parameter of its Content-Type; null when it has none.
        /// </summary>
        public static string GetAttachmentFileName(Attachment attachment)
        {
            if (!string.IsNullOrEmpty(attachment.Name))
                return attachment.Name;
            if (attachment.ContentDisposition != null && !string.IsNullOrEmpty(attachment.ContentDisposition.FileName))
                return attachment.ContentDisposition.FileName;
            return attachment.ContentType.Name;
        }

        public Attachment Attachment
        {
            get { return _attachment; }
        }

        public bool IsInline
        {
            // False when the attachment has no Content-Disposition at all.
            get { return _attachment.ContentDisposition != null && _attachment.ContentDisposition.Inline; }
        }

        public bool HideInline
        {
            get { return _hideInline; }
            set { _hideInline = value; }
        }

        /// <summary>
        /// A read-only tile can't be selected.
        /// </summary>
        public bool ReadOnly
        {
            get { return _readOnly; }
            set
            {
                _readOnly = value;
                // Only the check box is disabled; the name link and preview still raise
                // OnAttachmentClick.
                checkBoxAttachment.Enabled = !_readOnly;
            }
        }

        public Color BackgroundColor
        {
            get { return BackColor; }
            set { BackColor = value; }
        }

        public Color ForegroundColor
        {
            get { return ForeColor; }
            set { ForeColor = value; }
        }

        /// <summary>
        /// Frees the preview image and, if asked, the attachment, then the tile itself (which takes
        /// it out of its panel).
        /// </summary>
        public void DisposeAll(bool disposeAttachment)
        {
            // The image is disposed and cleared before the tile is disposed, so the picture box
            // keeps no reference to a freed image.
            if (pictureBoxImage.Image != null)
            {
                pictureBoxImage.Image.Dispose();
                pictureBoxImage.Image = null;
            }
            // Passing false leaves the attachment open for whoever else still holds it.
            if (disposeAttachment && _attachment != null)
            {
                _attachment.Dispose();
            }
            Dispose();
        }

        private void AttachmentClick(object sender, EventArgs e)
        {
            // Does nothing when no handler is subscribed; the sender and click arguments are
            // dropped.
            if (OnAttachmentClick != null) OnAttachmentClick(new TEventHandlerArgs(this));
        }

        /// <summary>
        /// Check box and name share the top row and the 100×100 preview sits below; GrowAndShrink
        /// sizes the tile to its visible controls.
        /// </summary>
        private void InitializeComponent()
        {
            checkBoxAttachment = new CheckBox();
            pictureBoxImage = new PictureBox();
            linkLabelName = new LinkLabel();
            SuspendLayout();

            checkBoxAttachment.AutoSize = true;
            checkBoxAttachment.Location = new Point(3, 5);

            linkLabelName.AutoSize = true;
            linkLabelName.Location = new Point(22, 6);
            linkLabelName.LinkClicked += new LinkLabelLinkClickedEventHandler(AttachmentClick);

            pictureBoxImage.Location = new Point(3, 26);
            pictureBoxImage.Size = new Size(100, 100);
            pictureBoxImage.Visible = false;
            pictureBoxImage.Click += new EventHandler(AttachmentClick);

            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Controls.Add(checkBoxAttachment);
            Controls.Add(linkLabelName);
            Controls.Add(pictureBoxImage);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
