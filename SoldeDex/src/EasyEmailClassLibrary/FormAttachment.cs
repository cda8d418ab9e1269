/*
 * Lists a message's attachments by file name and previews the selected one. Images appear in a
 * zoomed picture box, text-typed content is read into a read-only text box, and anything else is
 * shown as its media type and byte length. List positions match positions in the attachments list,
 * so the selected index is used directly to pick the attachment both for display and for saving.
 * Each attachment's content stream is rewound before it is read, because both preview and save
 * leave it at the end.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace EasyEmailClassLibrary
{
    /// <summary>
    /// Viewer for a message's attachments: the list on the left, the chosen one on the right (an
    /// image as a picture, text as text), and saving it to a file.
    /// </summary>
    public class FormAttachment : Form
    {
        private List<C_Attachment> _attachments;
        private ListBox listBoxAttachments;
        private PictureBox pictureBoxAttachment;
        private TextBox textBoxAttachment;
        private Button buttonSave;

        public FormAttachment(List<C_Attachment> attachments)
        {
            _attachments = attachments;
            InitializeComponent();
            // Items are added in list order so that list box index i is attachment i.
            foreach (C_Attachment attachment in _attachments)
            {
                listBoxAttachments.Items.Add(C_Attachment.GetAttachmentFileName(attachment.Attachment));
            }
        }

        public void ShowAttachment(C_Attachment attachment)
        {
            // An attachment not in the list gives -1, which clears the selection; the change
            // handler then returns without updating the preview.
            listBoxAttachments.SelectedIndex = _attachments.IndexOf(attachment);
        }

        private void listBoxAttachments_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (listBoxAttachments.SelectedIndex < 0) return;
            C_Attachment attachment = _attachments[listBoxAttachments.SelectedIndex];
            Text = C_Attachment.GetAttachmentFileName(attachment.Attachment);

            Stream stream = attachment.Attachment.ContentStream;
            stream.Position = 0;
            string mediaType = attachment.Attachment.ContentType.MediaType.ToLower();
            // Only the media type prefix decides: image/png shows the picture box, while
            // text/plain and application/pdf both use the text box.
            pictureBoxAttachment.Visible = mediaType.StartsWith("image");
            textBoxAttachment.Visible = !pictureBoxAttachment.Visible;
            if (pictureBoxAttachment.Visible)
            {
                pictureBoxAttachment.Image = Image.FromStream(stream);
            }
            else if (mediaType.StartsWith("text"))
            {
                textBoxAttachment.Text = new StreamReader(stream).ReadToEnd();
            }
            else
            {
                // For example, application/pdf with a 2048-byte stream shows "application/pdf,
                // 2048 B".
                textBoxAttachment.Text = mediaType + ", " + stream.Length + " B";
            }
        }

        private void buttonSave_Click(object sender, EventArgs e)
        {
            if (listBoxAttachments.SelectedIndex < 0) return;
            C_Attachment attachment = _attachments[listBoxAttachments.SelectedIndex];
            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                dialog.FileName = C_Attachment.GetAttachmentFileName(attachment.Attachment);
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    attachment.Attachment.ContentStream.Position = 0;
                    using (FileStream file = File.Create(dialog.FileName))
                    {
                        attachment.Attachment.ContentStream.CopyTo(file);
                    }
                }
            }
        }

        /// <summary>
        /// The list box is added last, so it is docked first and spans the full height. The Save
        /// button then docks below only the picture and text area, and those two fill the same
        /// space with one visible at a time.
        /// </summary>
        private void InitializeComponent()
        {
            listBoxAttachments = new ListBox();
            pictureBoxAttachment = new PictureBox();
            textBoxAttachment = new TextBox();
            buttonSave = new Button();
            SuspendLayout();

            listBoxAttachments.Dock = DockStyle.Left;
            listBoxAttachments.Width = 180;
            listBoxAttachments.SelectedIndexChanged += new EventHandler(listBoxAttachments_SelectedIndexChanged);

            pictureBoxAttachment.Dock = DockStyle.Fill;
            pictureBoxAttachment.SizeMode = PictureBoxSizeMode.Zoom;

            textBoxAttachment.Dock = DockStyle.Fill;
            textBoxAttachment.Multiline = true;
            textBoxAttachment.ReadOnly = true;
            textBoxAttachment.ScrollBars = ScrollBars.Both;

            buttonSave.Dock = DockStyle.Bottom;
            buttonSave.Text = "Save";
            buttonSave.Click += new EventHandler(buttonSave_Click);

            ClientSize = new Size(640, 480);
            Controls.Add(pictureBoxAttachment);
            Controls.Add(textBoxAttachment);
            Controls.Add(buttonSave);
            Controls.Add(listBoxAttachments);
            ResumeLayout(false);
        }
    }
}
