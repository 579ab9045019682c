using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using TELTATRO.CoreKit;
using TELTATRO.RibbonKit;

namespace TELTATRO.AppKit
{
    /// <summary>
    /// Builds the ribbon's view-model entries from command classes, one entry per caption.
    /// </summary>
    public static class CommonViewModel
    {
        static readonly Dictionary<string, ControlData> smData = new Dictionary<string, ControlData>();

        /// <summary>
        /// A tab or group header.
        /// </summary>
        public static ControlData GetControlData(string caption)
        {
            return GetData(caption, () => new ControlData { Label = caption });
        }

        public static ControlData GetControlData<TCommand>(string caption) where TCommand : Command, new()
        {
            return GetControlData<TCommand, ControlData>(caption, caption);
        }

        public static ControlData GetControlData<TCommand, TData>(string caption)
            where TCommand : Command, new()
            where TData : ControlData, new()
        {
            return GetControlData<TCommand, TData>(caption, caption);
        }

        public static ControlData GetControlData<TCommand, TData>(string caption, string shortCaption)
            where TCommand : Command, new()
            where TData : ControlData, new()
        {
            return GetData(typeof(TCommand).FullName + "|" + typeof(TData).Name + "|" + caption, () =>
            {
                TCommand command = new TCommand();
                return new TData
                {
                    Label = caption,
                    ToolTipTitle = Command.PlainTitle(command.MenuTitle),
                    ToolTipDescription = command.ToolTipText,
                    KeyTip = command.KeyTip,
                    LargeImage = command.LargeImage,
                    CommandType = typeof(TCommand)
                };
            });
        }

        static readonly ObservableCollection<Url> smRecentProjects = new ObservableCollection<Url>();

        /// <summary>
        /// The editor the ribbon serves; null before the main window has set it.
        /// </summary>
        internal static MdiEditor Editor { get; set; }

        /// <summary>
        /// The editor's recent projects, the latest first, as UpdateRecentProjects last read them.
        /// </summary>
        public static ObservableCollection<Url> RecentProjects
        {
            get { return smRecentProjects; }
        }

        /// <summary>
        /// Reads the editor's recent projects into RecentProjects.
        /// </summary>
        public static void UpdateRecentProjects()
        {
            smRecentProjects.Clear();
            if (Editor == null)
            {
                return;
            }
            foreach (Url url in Enumerable.Reverse(Editor.GetRecentProjects()))
            {
                smRecentProjects.Add(url);
            }
        }

        static ControlData GetData(string key, System.Func<ControlData> create)
        {
            lock (smData)
            {
                ControlData data;
                if (!smData.TryGetValue(key, out data))
                    smData[key] = data = create();
                return data;
            }
        }
    }
}
