/*
 * Prints a single image through the standard Windows Forms dialogs. PrintImage keeps the image in
 * a field, wires Print_Handler to a new PrintDocument, and shows the print dialog. If that is
 * confirmed, it shows a preview, and printing happens only when the preview dialog also returns
 * OK. Print_Handler draws the image from the field at a small offset, shrinking it to the page
 * when needed, and reports drawing errors in a message box built from a resource string.
 */
using System;
using System.Timers;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace EasyEmailClassLibrary
{
    public class C_PrintImage : Component
    { 
        private Image img;
        private System.ComponentModel.IContainer components;
        public C_PrintImage()
        {
            InitializeComponent();
        }

        public C_PrintImage(System.ComponentModel.IContainer container)
        {
            container.Add(this);
            InitializeComponent();
        }


        // This print handler is used for a printing single image files.
        private void Print_Handler(object sender, PrintPageEventArgs e)
		{
            
            try
            {
                RectangleF pageBounds = e.Graphics.VisibleClipBounds;
                int x = 5;
                int y = 5;


                // Images larger than the visible area are scaled by the smaller of the two ratios,
                // keeping proportions. A 2000 by 1000 image on an 800 by 1100 area gives
                // min(1095/1000, 795/2000) = 0.3975 and is drawn as 795 by 397.
                if( img.Width > pageBounds.Width | img.Height> pageBounds.Height)
                {

                    double ratio = Math.Min((pageBounds.Height - y) / img.Height, (pageBounds.Width - x) / img.Width);


                    img = new Bitmap(img, new Size((int)(img.Width * ratio), (int)(img.Height * ratio)));

                }

                e.Graphics.DrawImage(img, new Rectangle(x,y,img.Width,img.Height));
            }
            catch(Exception ex)
            {

                System.Windows.Forms.MessageBox.Show(string.Format(SoldeDex.Properties.Resources.PrintError,ex.Message));
                }
        }

        public void PrintImage(string imagefilename)
        {
            Image img = Image.FromFile(imagefilename);

            PrintImage(img);


        }

        public void PrintImage(Image image)
        {
           
               PrintDocument pd = new PrintDocument();
                pd.PrintPage
                    += new PrintPageEventHandler(this.Print_Handler);

                // The field must be set before any page event, since Print_Handler reads the image
                // only from it, and preview rendering raises those events too.
                this.img = image;

                PrintDialog printDialog = new PrintDialog() { Document = pd };
                DialogResult result = printDialog.ShowDialog();
                // Cancelling the print dialog returns with nothing printed; the preview appears
                // only after a printer was chosen.
                if (result != DialogResult.OK)
                {
                    return;
                }
                PrintPreviewDialog dialog = new PrintPreviewDialog() { Document = pd, ShowIcon = false };
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    pd.Print();


                }


        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

        #endregion
    }

}
