namespace TELTATRO.LogFileViewerKit
{
    /// <summary>
    /// One line of a log: the subsystem that wrote it, the file it concerns (null for none) and
    /// its message. A log line is "subsystem TAB file TAB message"; other lines are messages alone.
    /// </summary>
    public class LogEntry
    {
        public LogEntry(string subsystem, string file, string message)
        {
            Subsystem = subsystem;
            File = file;
            Message = message;
        }

        public string Subsystem { get; private set; }

        public string File { get; private set; }

        public string Message { get; private set; }

        public static LogEntry Parse(string line)
        {
            string[] parts = line.Split('\t');
            if (parts.Length >= 3)
            {
                return new LogEntry(parts[0], parts[1].Length == 0 ? null : parts[1], string.Join("\t", parts, 2, parts.Length - 2));
            }
            return new LogEntry(null, null, line);
        }
    }
}
