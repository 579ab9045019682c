/*
 * Shows the open project's files as a tree whose folder nodes come from each file's display path.
 * Each file node is labeled with its translation status code and tagged with its Url. On every
 * Application.Idle the pane compares the main editor's current project with the one it shows and
 * rebuilds the tree when they differ, so it follows project changes without being told.
 * FileReloadCommand rebuilds the tree on demand. The idle subscription is removed in Dispose.
 */
using System;
using System.Windows.Forms;
using TELTATRO.AppKit;
using TELTATRO.CoreKit;
using TELTATRO.LingoProjectKit;

namespace TELTATRO.LingoFileBrowserKit
{
    /// <summary>
    /// The File List pane: the project's target files as a tree of their folders, each with its
    /// translation status. Double-clicking a file opens it (FileOpenThisFileCommand); the list
    /// follows the project the main editor has open and is read again on FileReloadCommand.
    /// </summary>
    public class LingoFileBrowser : PaneView, ILingoProjectTool
    {
        readonly TreeView mTree = new TreeView();
        LingoProject mProject;

        public LingoFileBrowser(LingoProject project)
        {
            mTree.Dock = DockStyle.Fill;
            mTree.NodeMouseDoubleClick += OnNodeDoubleClick;
            Controls.Add(mTree);
            // Application.Idle is a static event, so this subscription keeps the pane referenced
            // until Dispose removes it.
            System.Windows.Forms.Application.Idle += OnIdle;
            Open(project);
        }

        public void Open(LingoProject project)
        {
            mProject = project;
            LoadFiles();
        }

        void LoadFiles()
        {
            mTree.BeginUpdate();
            // Every load starts from an empty tree, so reloading never duplicates nodes.
            mTree.Nodes.Clear();
            if (mProject == null)
            {
                mTree.Nodes.Add("(No project is open)");
            }
            else
            {
                foreach (Url file in mProject.CollectFiles())
                {
                    TreeNodeCollection nodes = mTree.Nodes;
                    // Both kinds of separator are accepted and empty parts are dropped. For
                    // example, "docs\en/a.xml" gives the folders "docs" and "en" and the leaf
                    // "a.xml".
                    string[] parts = mProject.GetDisplayName(file).Split(new[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries);
                    for (int i = 0; i < parts.Length - 1; i++)
                    {
                        // Folder nodes are keyed by their name, so files that share a folder reuse
                        // one node instead of adding a second.
                        TreeNode folder = nodes[parts[i]] ?? nodes.Add(parts[i], parts[i]);
                        nodes = folder.Nodes;
                    }
                    // The leaf is keyed by the Url's Name and labeled with its status code, for
                    // example "a.xml (in-progress)".
                    TreeNode node = nodes.Add(file.Name, string.Format("{0} ({1})", file.Name, mProject.GetTranslationStatus(file).Code));
                    node.Tag = file;
                }
                mTree.ExpandAll();
            }
            mTree.EndUpdate();
        }

        void OnNodeDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // Folder nodes and the placeholder node have no Tag, so double-clicking them does
            // nothing.
            IUrl file = e.Node.Tag as IUrl;
            if (file != null)
            {
                CommandRouter.TryInvoke(this, this, new FileOpenThisFileCommand(file));
            }
        }

        void OnIdle(object sender, EventArgs e)
        {
            MdiEditor editor = CommandRouter.FindEditor(this) as MdiEditor;
            // IsDisposed guards against an idle call that arrives after disposal. Projects are
            // compared by reference, and a current project that isn't a LingoProject is opened as
            // null, which shows the placeholder.
            if (editor != null && !IsDisposed && editor.GetCurrentProject() != mProject)
            {
                Open(editor.GetCurrentProject() as LingoProject);
            }
        }

        public override bool OnCommand(CommandContext cc)
        {
            if (!(cc.Command is FileReloadCommand))
            {
                return false;
            }
            if (cc.InUpdate)
            {
                // Reload is offered only while a project is shown. Returning false for any other
                // command leaves it to other handlers.
                cc.Enabled = mProject != null;
            }
            else
            {
                LoadFiles();
            }
            return true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                System.Windows.Forms.Application.Idle -= OnIdle;
            }
            base.Dispose(disposing);
        }
    }
}
