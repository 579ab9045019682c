/*
 * Declares command types for the editor's command framework. They add no methods and are described
 * only by overriding Command properties: titles, tooltips, image resources, key tip and the
 * wait-cursor flag. ToolsLingoServerCommand is an abstract shared base carrying the Tools group
 * attribute. The install command derives from it, as do the update-schema and provider-pick
 * commands in the same namespace.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using TELTATRO.AppKit;

namespace TELTATRO.LingoMdiEditorApi {
    /// <summary>
    /// The command to open a concept editor.
    /// </summary>
    [ViewCommandGroup]
    public class ViewOpenConceptEditorCommand : Command {
        /// <include file='Help.xml' path='Help/Command[@name="ViewOpenConceptEditor"]/Image/*'/>
        public override Image Image { get { return base.LoadImage(typeof(Editor), "LingoMdiEditor/ViewOpenConceptEditorCommand.Image"); } }

        public override string MenuTitle { get { return "Concept Editor"; } }

        public override bool AutoWaitCursor { get { return true; } }

        /// <include file='Help.xml' path='Help/Command[@name="ViewOpenConceptEditor"]/ToolTipText/*'/>
        public override string ToolTipText { get { return "Open the Concept Editor"; } }
    }
    /// <summary>
    /// The base class for Lingo Tools commands.
    /// </summary>
    [ToolsCommandGroup]
    public abstract class ToolsLingoServerCommand : Command {
        /// <summary>
        /// Protected, so only derived command classes can construct this base.
        /// </summary>
        protected ToolsLingoServerCommand() {}
    }

    /// <summary>
    /// Bound by the InstallTranslationMemory descriptor, which passes the labels Install
    /// Translation Memory and Install TM.
    /// </summary>
    [ToolsCommandGroup]
    public class ToolsInstallDatabaseCommand : ToolsLingoServerCommand {
        public override string ToolTipText { get { return "Install Lingo translation memory database"; } }
        public override string MenuTitle { get { return "Install Translation Memory..."; } }
        public override ToolStripItemDisplayStyle DisplayStyle { get { return ToolStripItemDisplayStyle.ImageAndText; } }
        /// <summary>
        /// The small image is loaded relative to the Editor type, while LargeImage loads a .png
        /// path as a BitmapSource.
        /// </summary>
        public override Image Image { get { return base.LoadImage(typeof(Editor), "LingoMdiEditor/ToolsInstallDatabaseCommand.Image"); } }
        public override System.Windows.Media.Imaging.BitmapSource LargeImage { get { return base.LoadImage("LingoMdiEditor/ToolsInstallDatabaseCommand.LargeImage.png"); } }
        public override string KeyTip { get { return "IN"; } }
    }
}
