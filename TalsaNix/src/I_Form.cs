/*
 * Base form that lets linked forms signal each other through four events, each raised by a
 * matching public Call method that does nothing when no handler is attached. When a form closes,
 * it raises its parent form's ReturnFromChildForm event and passes itself, so the parent's
 * handlers learn which child returned. The parent link, type value and open state are plain stored
 * fields that callers set.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace TalsaNix {
    public partial class I_Form : Form {
        public delegate void ReturnFromChildFormHandler(I_Form form);
        public delegate void ShowFormFirstFormHandler(I_Form form);
        public delegate void ShowFormFormHandler(I_Form form);
        public delegate void ResizeEnd_IFormHandler(I_Form form);

        public I_Form() {
            InitializeComponent();
        }

        /// <summary>
        /// A null container throws here, before any designer setup runs.
        /// </summary>
        public I_Form(System.ComponentModel.IContainer container) {
            // Required for Windows.Forms Class Composition Designer support
            container.Add(this);
            InitializeComponent();
        }

        public event ReturnFromChildFormHandler ReturnFromChildForm;
        public void ReturnFromChildFormCall(I_Form form) {
            // The null check keeps a call with no subscribers from throwing.
            if (ReturnFromChildForm != null) {
                ReturnFromChildForm(form);
            }
        }

        public event ShowFormFirstFormHandler ShowFormFirst_IForm;
        public void ShowFormFirstCall(I_Form form) {
            if (ShowFormFirst_IForm != null) {
                ShowFormFirst_IForm(form);
            }
        }

        public event ShowFormFormHandler ShowForm_IForm;
        public void ShowFormCall(I_Form form) {
            if (ShowForm_IForm != null) {
                ShowForm_IForm(form);
            }
        }

        public event ResizeEnd_IFormHandler ResizeEnd_IForm;
        public void ResizeEnd_IFormCall(I_Form form) {
            if (ResizeEnd_IForm != null) {
                ResizeEnd_IForm(form);
            }
        }

        /// <summary>
        /// If this stays null, closing this form notifies no one.
        /// </summary>
        private I_Form _parentI_Form;
        public I_Form ParentI_Form {
            get => _parentI_Form;
            set => _parentI_Form = value;
        }

        private formTypeIndex _thisFormTypeName;
        public formTypeIndex ThisFormTypeName {
            get => _thisFormTypeName;
            set => _thisFormTypeName = value;
        }

        private formOpenState _FormOpenState;
        public formOpenState FormOpenState {
            get => _FormOpenState;
            set => _FormOpenState = value;
        }

        /// <summary>
        /// InitializeComponent attaches this handler to FormClosed, so it runs once the form has
        /// closed.
        /// </summary>
        private void I_Form_FormClosed(object sender, FormClosedEventArgs e) {
            if (ParentI_Form != null) {
                ParentI_Form.ReturnFromChildFormCall(this);
            }
        }
    }
}
