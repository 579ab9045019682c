using System.Collections.Generic;
using TELTATRO.CoreKit;

namespace TELTATRO.LingoProjectKit
{
    /// <summary>
    /// Files that carry tags: each tag set in use names the tags a file may have in it.
    /// </summary>
    public interface IFileTagProvider
    {
        IEnumerable<string> UsedTagSets { get; }

        IEnumerable<string> GetFileTags(string tagSet);

        UrlList CollectFiles();

        void SetFileTag(IUrl url, string tagSet, string tag);
    }
}
