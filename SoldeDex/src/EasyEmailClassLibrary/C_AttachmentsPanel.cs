/*
 * Shows the attachments of a mail message as a flowing row of C_Attachment controls and keeps them
 * in step with a backing list of System.Net.Mail.Attachment objects. The Attachments list is the
 * source of truth: Redraw throws away every child control and rebuilds one per list entry through
 * AddFromAttachment, which copies the panel's ReadOnly, HideInline, colour and preview settings
 * onto each new control and loads an image preview when the content type is an image. Clicking a
 * control opens a single FormAttachment holding every attachment, and disposing the panel disposes
 * the child controls, their attachments and that form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Net.Mail;
using System.Windows.Forms;

namespace EasyEmailClassLibrary
{
    public class C_AttachmentsPanel : FlowLayoutPanel
    {
        private DataRow rowDetail;
        private IContainer components;

        public C_AttachmentsPanel()
        {
            InitializeComponent();
        }

        public C_AttachmentsPanel(IContainer container)
        {
            container.Add(this);

            InitializeComponent();
        }

        /// <summary>
        /// Child controls are disposed with their attachments before the form and designer
        /// components, so the streams behind the attachments are released along with the panel.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            ControlsDisposeAll(true);
            DisposeFormAttachment();
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Setting this rebuilds every control, because inline attachments are filtered out only
        /// when controls are created in AddFromAttachment.
        /// </summary>
        [Browsable(true)]
        public bool HideInline
        {
            get { return _hideInline; }
            set
            {
                _hideInline = value;
                Redraw();
            }
        }

        private volatile bool _hideInline;

        /// <summary>
        /// Unlike HideInline this does not redraw; it pushes the new value onto the existing
        /// C_Attachment children, and errors while doing so are ignored.
        /// </summary>
        [Browsable(true)]
        public bool ReadOnly
        {
            get { return _readOnly; }
            set
            {
                _readOnly = value;
                try
                {
                    foreach (Control control in this.Controls)
                    {
                        if (control is C_Attachment)
                        {
                            C_Attachment c_attachment = (C_Attachment)control;
                            c_attachment.ReadOnly = _readOnly;
                        }
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// Disposes every attachment in the list (and, when asked, closes its content stream
        /// first), replaces the list with a new empty one and then disposes all child controls, so
        /// afterwards both the list and the panel are empty.
        /// </summary>
        public void AttachmentsClear(bool disposeAttachmentStream)
        {
            // This closes streams from attachments etc.

            if (_attachments != null)
            {
                for (int i = 0; i < _attachments.Count; i++)
                {
                    Attachment attachment = _attachments[i];
                    if (attachment != null)
                    {
                        if (disposeAttachmentStream)
                        {
                            try
                            {
                                if (attachment.ContentStream != null) { attachment.ContentStream.Close(); attachment.ContentStream.Dispose(); }
                            }
                            catch { }
                        }
                        attachment.Dispose();
                    }
                    attachment = null;
                    _attachments[i] = null;
                }
                _attachments.Clear();
                _attachments = null;
                _attachments = new List<Attachment>();
            }

            ControlsDisposeAll(true);
        }

        /// <summary>
        /// The loop always looks at Controls[0] and stops only when Count reaches zero, so it
        /// relies on C_Attachment.DisposeAll removing that control from the panel; the argument
        /// decides whether each control's attachment is disposed too.
        /// </summary>
        private void ControlsDisposeAll(bool disposeAttachments)
        {
            while (this.Controls.Count > 0)
            {
                (this.Controls[0] as C_Attachment).DisposeAll(disposeAttachments);
                System.GC.Collect();
            }
            this.Controls.Clear();
        }

        /// <summary>
        /// Setting this rebuilds the controls so that each image preview is shown or hidden to
        /// match.
        /// </summary>
        public bool Preview
        {
            get { return _preview; }
            set
            {
                _preview = value;
                Redraw();
            }
        }

        /// <summary>
        /// Replacing the list does not redraw; call Redraw to make the controls match the new list.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<Attachment> Attachments
        {
            get { return _attachments; }
            set
            {
                _attachments = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<C_Attachment> SelectedAttachments
        {
            get { return GetSelectedAttachments(false, false); }
        }

        /// <summary>
        /// Every child is cast to C_Attachment, so the panel must hold only that type. With
        /// all=false only checked controls count, and with selectInlineAttachments=false inline
        /// ones are skipped; for example the SelectedAttachments property passes (false, false) and
        /// returns checked, non-inline controls, while ShowAttachment passes (true, true) and
        /// returns every control.
        /// </summary>
        public List<C_Attachment> GetSelectedAttachments(bool all, bool selectInlineAttachments)
        {
            List<C_Attachment> attachments = new List<C_Attachment>();

            foreach (C_Attachment control in this.Controls)
            {
                if ((all || control.checkBoxAttachment.Checked)
                    && (selectInlineAttachments || !control.IsInline))
                {
                    attachments.Add(control);
                }
            }
            return attachments;
        }

        /// <summary>
        /// Child controls are removed without disposing their attachments, because the same
        /// Attachment objects are reused to build the new controls; any exception stops the rebuild
        /// part way and is ignored.
        /// </summary>
        public void Redraw()
        {
            try
            {
                ControlsDisposeAll(false);
                foreach (Attachment attachment in Attachments)
                {
                    AddFromAttachment(attachment, false);
                }
            }
            catch { }
        }

        /// <summary>
        /// The colour is stored for controls created later and also applied to every existing child
        /// at once.
        /// </summary>
        [Browsable(true)]
        public Color BackgroundColor
        {
            get { return _backgroundColor; }
            set
            {
                _backgroundColor = value;

                foreach (object c_attachment in this.Controls)
                {
                    ((C_Attachment)c_attachment).BackgroundColor = _backgroundColor;
                }
            }
        }
        private Color _backgroundColor = Color.Empty;

        [Browsable(true)]
        public Color ForegroundColor
        {
            get { return _foregroundColor; }
            set
            {
                _foregroundColor = value;

                foreach (object c_attachment in this.Controls)
                {
                    ((C_Attachment)c_attachment).ForegroundColor = _foregroundColor;
                }
            }
        }
        private Color _foregroundColor = Color.Empty;

        /// <summary>
        /// With addToAttachmets=true the attachment is also appended to the backing list; Redraw
        /// passes false because it is iterating that list. Any failure is ignored, so nothing is
        /// added.
        /// </summary>
        public void AddFromAttachment(Attachment attachment, bool addToAttachmets)
        {
            try
            {
                C_Attachment attachmentC = new C_Attachment(attachment, _hideInline);
                attachmentC.ReadOnly = ReadOnly;
                attachmentC.HideInline = HideInline;
                attachmentC.OnAttachmentClick += new C_Attachment.EventHandlerAttachmentClick(c_attachment_OnAttachmentClick);
                attachmentC.ForegroundColor = ForegroundColor;
                attachmentC.BackgroundColor = BackgroundColor;
                ImageFromAttachment(attachmentC);
                if (attachmentC.pictureBoxImage.Image != null)
                {
                    attachmentC.pictureBoxImage.Visible = _preview;
                }
                if (addToAttachmets)
                {
                    _attachments.Add(attachment);
                }
                // The non-short-circuit | still yields "not both hidden-inline and inline": with
                // HideInline true and IsInline true the control is left out of the panel, yet the
                // attachment can still have been added to the list.
                if (!attachmentC.HideInline|!attachmentC.IsInline)
                {
                    this.Controls.Add(attachmentC);
                    this.Update();
                }
            }
            catch { }
        }

        /// <summary>
        /// Does nothing unless the attachment has a content stream and a media type containing
        /// "image" in any case.
        /// </summary>
        private void ImageFromAttachment(C_Attachment c_attachment)
        {
            Attachment attachment = c_attachment.Attachment;

            if (attachment != null)
            {
                if (attachment.ContentStream != null)
                {
                    // The stream is rewound because an earlier read, such as a previous preview or
                    // a save, may have left it at the end.
                    attachment.ContentStream.Position = 0;

                    string mediaType = c_attachment.Attachment.ContentType.MediaType; // Mime data type
                    if (mediaType != null && mediaType.ToLower().Contains("image"))
                    {
                        try
                        {
                            lock (c_attachment)
                            {
                                try
                                {
                                    c_attachment.pictureBoxImage.Image = Image.FromStream(attachment.ContentStream);
                                    // An image larger than the picture box in either dimension is
                                    // zoomed to fit, otherwise it is centred at its own size; for
                                    // example a 800×600 image in a 100×100 box gets Zoom, a 50×40
                                    // one gets CenterImage. A stream that cannot be decoded leaves
                                    // the box without an image.
                                    if (c_attachment.pictureBoxImage.Image.PhysicalDimension.Width > c_attachment.pictureBoxImage.Width ||
                                        c_attachment.pictureBoxImage.Image.PhysicalDimension.Height > c_attachment.pictureBoxImage.Height)
                                    {
                                        c_attachment.pictureBoxImage.SizeMode = PictureBoxSizeMode.Zoom;
                                    }
                                    else
                                    {
                                        c_attachment.pictureBoxImage.SizeMode = PictureBoxSizeMode.CenterImage;
                                    }

                                    c_attachment.pictureBoxImage.Visible = _preview;
                                }
                                catch { }
                            }
                        }
                        catch { }
                    }
                }
            }
        }

        private void C_AttachmentsPanel_ControlAdded(object sender, ControlEventArgs e)
        {

        }

        private void C_AttachmentsPanel_ControlRemoved(object sender, ControlEventArgs e)
        {

        }
        private List<Attachment> _attachments = new List<Attachment>();
        private bool _preview;
        private volatile bool _readOnly;

        private void c_attachment_OnAttachmentClick(C_Attachment.TEventHandlerArgs args)
        {
            ShowAttachment(args.Attachment);
        }

        /// <summary>
        /// Only one preview window exists at a time; it is replaced on each click and disposed with
        /// the panel.
        /// </summary>
        FormAttachment formAttachment;
        /// <summary>
        /// The window gets every control, checked or not and inline included, and then opens on the
        /// clicked one.
        /// </summary>
        private void ShowAttachment(C_Attachment attachment)
        {
            DisposeFormAttachment();
            formAttachment = new FormAttachment(GetSelectedAttachments(true, true));
            formAttachment.ShowAttachment(attachment);
            formAttachment.Show();
        }

        /// <summary>
        /// Errors while hiding or disposing the window are ignored, and the field is cleared only
        /// when disposal succeeds.
        /// </summary>
        private void DisposeFormAttachment()
        {
            try
            {
                if (formAttachment != null)
                {
                    formAttachment.Visible = false;
                    formAttachment.Dispose();
                    formAttachment = null;
                }
            }
            catch { }
        }
        private void InitializeComponent()
        {
            this.SuspendLayout();

            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Margin = new Padding(0);
            this.ControlAdded += new System.Windows.Forms.ControlEventHandler(this.C_AttachmentsPanel_ControlAdded);
            this.ControlRemoved += new System.Windows.Forms.ControlEventHandler(this.C_AttachmentsPanel_ControlRemoved);

            this.ResumeLayout(false);
        }
    }
}
