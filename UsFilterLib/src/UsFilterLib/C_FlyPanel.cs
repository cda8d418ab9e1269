/*
 * A borderless form that closes itself as soon as it loses focus or activation.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

namespace UsFilterLib
{
    public class C_FlyPanel : Form
    {
        private System.ComponentModel.IContainer components;

        public C_FlyPanel()
        {
            InitializeComponent();
            InitForm();
        }

        /// <summary>
        /// Adding the form to the container lets the container dispose it along with its other
        /// components.
        /// </summary>
        public C_FlyPanel(IContainer container)
        {
            container.Add(this);

            InitializeComponent();
            InitForm();
        }

        void InitForm()
        {
            try
            {
                this.FormBorderStyle =  System.Windows.Forms.FormBorderStyle.None;
            }
            catch { }
        }

        /// <summary>
        /// Shared by the Leave and Deactivate events, so either one closes the form.
        /// </summary>
        private void C_FlyPanel_Leave(object sender, EventArgs e)
        {
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(C_FlyPanel));
            this.SuspendLayout();
            // 
            // C_FlyPanel
            // 
            resources.ApplyResources(this, "$this");
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "C_FlyPanel";
            this.Leave += new System.EventHandler(this.C_FlyPanel_Leave);
            this.Deactivate += new System.EventHandler(this.C_FlyPanel_Leave);
            this.ResumeLayout(false);
        }
    }
}
