using System.Collections.Generic;
using TELTATRO.LingoControlsKit;

namespace TELTATRO.LingoProjectKit
{
    /// <summary>
    /// What a file tag update does: the tag given to the files in each tag set (sets left out
    /// stay as they are) and which files get them.
    /// </summary>
    public class FileTagSettings
    {
        public FileTagSettings()
        {
            Tags = new Dictionary<string, string>();
        }

        public Dictionary<string, string> Tags { get; private set; }

        public FilesToTag Files { get; set; }
    }
}
