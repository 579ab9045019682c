using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TELTATRO.CoreKit;

namespace TELTATRO.AppKit {
    /// <summary>
    /// An editor for one document. Editors nest: a root editor contains the editors it opened,
    /// and commands travel from an editor on to the editor that contains it.
    /// </summary>
    public class Editor : UserControl, IResponder {
        readonly List<Editor> mContainedEditors = new List<Editor>();

        /// <summary>
        /// The document the editor shows.
        /// </summary>
        public IUrl CurrentUrl { get; set; }

        /// <summary>
        /// The editor that contains this one; null for a root editor.
        /// </summary>
        public Editor ParentEditor { get; private set; }

        public Editor RootEditor { get { return ParentEditor == null ? this : ParentEditor.RootEditor; } }

        public IEnumerable<Editor> ContainedEditors { get { return mContainedEditors; } }

        /// <summary>
        /// The contained editor showing url, or null.
        /// </summary>
        public Editor FindContainedEditor(IUrl url) {
            return mContainedEditors.FirstOrDefault(e => e.CurrentUrl != null && e.CurrentUrl.Equals(url));
        }

        /// <summary>
        /// Closes the contained editor showing url, if there is one.
        /// </summary>
        public void CloseContainedEditor(IUrl url) {
            Editor editor = FindContainedEditor(url);
            if (editor != null)
                editor.Close();
        }

        /// <summary>
        /// Closes the editor and leaves the editor that contained it.
        /// </summary>
        public virtual void Close() {
            foreach (Editor contained in mContainedEditors.ToList())
                contained.Close();
            if (ParentEditor != null)
                ParentEditor.mContainedEditors.Remove(this);
            ParentEditor = null;
            Dispose();
        }

        public virtual bool OnCommand(CommandContext cc) {
            return false;
        }

        public IResponder GetFirstResponder() {
            return this;
        }

        public IResponder GetNextResponder() {
            return ParentEditor;
        }
    }
}
