/*
 * Hosts an MdiEditor under a WPF ribbon. Initialize must run once before the window is used: it
 * creates the editor, takes the application's title and icon, and adds one button per smGroups
 * entry. Every button and recent-project item carries an EditorCommand, which creates a fresh
 * Command of its type and routes it through the editor for both the enabled check and the run. The
 * application menu is rebuilt whenever CommonViewModel.RecentProjects changes. Closing the window
 * first asks the editor to save its changed documents.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls.Ribbon;
using System.Windows.Forms.Integration;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using TELTATRO.CoreKit;
using TELTATRO.LingoMdiEditorApi;
using TELTATRO.RibbonKit;

namespace TELTATRO.AppKit
{
    /// <summary>
    /// The program's main window: a ribbon over the MDI editor, which lives in a WindowsFormsHost.
    /// The ribbon's named groups get buttons for the view model's entries, each running its
    /// command in the editor, and its application menu lists the recent projects.
    /// </summary>
    public class CustomRibbonWindow : Window
    {
        /// <summary>
        /// The view-model entries each named ribbon group shows, in order.
        /// </summary>
        static readonly Dictionary<string, Func<ControlData>[]> smGroups = new Dictionary<string, Func<ControlData>[]>
        {
            { "Properties", new Func<ControlData>[] { () => LingoViewModel.ProjectProperties, () => LingoViewModel.ProjectChangeLanguages, () => LingoViewModel.Export, () => LingoViewModel.SaveForReview, () => LingoViewModel.UpdateProject, () => LingoViewModel.ComputeStatistics } },
            { "TranslationControl", new Func<ControlData>[] { () => LingoViewModel.ConfirmTranslation, () => LingoViewModel.MoveToNextSegment, () => LingoViewModel.MoveToPreviousSegment } },
            { "AddTerms", new Func<ControlData>[] { () => LingoViewModel.AddTerm, () => LingoViewModel.QuickAddTerm } },
            { "Segment", new Func<ControlData>[] { () => LingoViewModel.AddTagsFromSource, () => LingoViewModel.RevertSource, () => LingoViewModel.JoinSegments, () => LingoViewModel.SplitSegment } },
            { "EditTranslationMemory", new Func<ControlData>[] { () => LingoViewModel.EditTranslationMemory, () => LingoViewModel.InstallTranslationMemory, () => LingoViewModel.ChooseTranslationMemory } },
            { "UtilizeTranlsationMemory", new Func<ControlData>[] { () => LingoViewModel.ApplyTM, () => LingoViewModel.SuggestStrings, () => LingoViewModel.UploadSelected } },
            { "TMXControl", new Func<ControlData>[] { () => LingoViewModel.ImportTMX, () => LingoViewModel.ExportTMX } },
            { "Bundle", new Func<ControlData>[] { () => LingoViewModel.CreateBundle, () => LingoViewModel.MergeBundle } },
            { "Pane", new Func<ControlData>[] { () => LingoViewModel.FileListPane, () => LingoViewModel.TermbasePane } },
            { "Preview", new Func<ControlData>[] { () => LingoViewModel.SwitchToPreviewMode } },
            { "Manage", new Func<ControlData>[] { () => LingoViewModel.ManageTermbases, () => LingoViewModel.ImportTBX, () => LingoViewModel.ExportTBX } },
            { "Launch", new Func<ControlData>[] { () => LingoViewModel.MadcapAlign } }
        };

        /// <summary>
        /// The editor is null until Initialize has run.
        /// </summary>
        MdiEditor mEditor;

        /// <summary>
        /// Makes a TEditor, hosts it in host, fills ribbon's groups with the view model's entries
        /// and its application menu with the recent projects, and takes the application's title
        /// and icon. Closing the window saves the editor's changes (or is cancelled) and closes it.
        /// </summary>
        public void Initialize<TEditor>(Application application, Ribbon ribbon, WindowsFormsHost host) where TEditor : MdiEditor, new()
        {
            mEditor = new TEditor();
            Title = application.Title;
            if (application.Icon != null)
            {
                // Converts the Win32 icon handle into a WPF image, and an application without an
                // icon keeps the window's default icon.
                Icon = Imaging.CreateBitmapSourceFromHIcon(application.Icon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            }
            // The editor is placed in the host before Init runs on it.
            host.Child = mEditor;
            mEditor.Init();
            // For example, editor text "Doc" and title "App" give "Doc - App", and empty editor
            // text gives just "App".
            mEditor.TextChanged += delegate { Title = string.IsNullOrEmpty(mEditor.Text) ? application.Title : mEditor.Text + " - " + application.Title; };
            // On each Windows Forms idle, WPF is told to ask every command's CanExecute again, so
            // the buttons' enabled states follow the editor.
            System.Windows.Forms.Application.Idle += delegate { CommandManager.InvalidateRequerySuggested(); };

            foreach (KeyValuePair<string, Func<ControlData>[]> group in smGroups)
            {
                // Each key must be the name of a RibbonGroup in the ribbon, because the cast
                // yields null for anything else.
                RibbonGroup ribbonGroup = ribbon.FindName(group.Key) as RibbonGroup;
                // Each entry function is called here, once, so a button shows the view-model data
                // that existed at initialization.
                foreach (ControlData data in group.Value.Select(entry => entry()))
                {
                    ribbonGroup.Items.Add(new RibbonButton
                    {
                        Label = data.Label,
                        LargeImageSource = data.LargeImage,
                        ToolTipTitle = data.ToolTipTitle,
                        ToolTipDescription = data.ToolTipDescription,
                        KeyTip = data.KeyTip,
                        Command = new EditorCommand(mEditor, data.CommandType, null)
                    });
                }
            }

            RibbonApplicationMenu menu = new RibbonApplicationMenu();
            ribbon.ApplicationMenu = menu;
            // Points the shared view model at this editor.
            CommonViewModel.Editor = mEditor;
            CommonViewModel.RecentProjects.CollectionChanged += delegate { FillRecentProjects(menu); };
            // Opening the menu asks for a refresh of the list, and any change to the list reaches
            // the handler above, which rebuilds the items.
            menu.DropDownOpened += delegate { CommonViewModel.UpdateRecentProjects(); };
            Closing += OnClosing;
        }

        void FillRecentProjects(RibbonApplicationMenu menu)
        {
            // The items are cleared and added again so their order matches RecentProjects.
            menu.Items.Clear();
            foreach (Url url in CommonViewModel.RecentProjects)
            {
                menu.Items.Add(new RibbonApplicationMenuItem
                {
                    Header = url.ToUIString(),
                    Command = new EditorCommand(mEditor, typeof(FileOpenRecentProjectCommand), url)
                });
            }
        }

        void OnClosing(object sender, CancelEventArgs e)
        {
            // A disposed editor has nothing left to save, so the window closes without asking.
            if (mEditor.IsDisposed)
            {
                return;
            }
            // If saving is refused or fails, the close is cancelled and both the window and the
            // editor stay open.
            if (!mEditor.SaveDirtyContainedEditors())
            {
                e.Cancel = true;
                return;
            }
            // The editor is closed only after its changed documents have been dealt with.
            mEditor.Close();
        }

        /// <summary>
        /// A ribbon control's command: enabled as the editor's update pass says, run through the
        /// editor's responder chain with its value.
        /// </summary>
        sealed class EditorCommand : ICommand
        {
            /// <summary>
            /// The command type, together with a fixed value, is used for every query and every
            /// run.
            /// </summary>
            readonly Editor mEditor;
            readonly Type mCommandType;
            readonly object mValue;

            public EditorCommand(Editor editor, Type commandType, object value)
            {
                mEditor = editor;
                mCommandType = commandType;
                mValue = value;
            }

            public event EventHandler CanExecuteChanged
            {
                // Tying the event to RequerySuggested lets the idle handler in Initialize refresh
                // every ribbon button.
                add { CommandManager.RequerySuggested += value; }
                remove { CommandManager.RequerySuggested -= value; }
            }

            Command NewCommand()
            {
                // A new instance is made on every call, so mCommandType must derive from Command
                // and have a public parameterless constructor.
                return (Command)Activator.CreateInstance(mCommandType);
            }

            public bool CanExecute(object parameter)
            {
                // Once the editor is disposed, every control reports itself disabled.
                if (mEditor.IsDisposed)
                {
                    return false;
                }
                // Builds an update context for the command with its value and routes it. The
                // control is enabled only if some responder handled the route and left Enabled
                // true.
                CommandContext update = new CommandContext(NewCommand(), this, mValue, true);
                return CommandRouter.Route(mEditor, update) && update.Enabled;
            }

            public void Execute(object parameter)
            {
                // The WPF parameter is ignored, and the value given at construction is passed
                // instead.
                CommandRouter.TryInvoke(mEditor, this, NewCommand(), mValue);
            }
        }
    }
}
