using System.Collections;
using System.Collections.Generic;

namespace TELTATRO.CoreKit
{
    /// <summary>
    /// A list of locations; it enumerates them as Url.
    /// </summary>
    public class UrlList : List<Url>
    {
        public UrlList()
        {
        }

        public UrlList(IEnumerable<IUrl> urls)
        {
            foreach (IUrl url in urls)
                Add(url);
        }

        /// <summary>
        /// The locations among items: each IUrl, and each other item's text.
        /// </summary>
        public UrlList(IEnumerable items)
        {
            foreach (object item in items)
                Add(item as IUrl ?? new Url(item.ToString()));
        }

        public bool Contains(IUrl url)
        {
            return base.Contains(url as Url ?? url.ToUrl());
        }

        /// <summary>
        /// Adds the location; an IUrl that is not a Url is added as its Url copy.
        /// </summary>
        public void Add(IUrl url)
        {
            base.Add(url as Url ?? url.ToUrl());
        }

        /// <summary>
        /// A copy of the list (the locations themselves are shared).
        /// </summary>
        public UrlList Duplicate()
        {
            UrlList copy = new UrlList();
            copy.AddRange(this);
            return copy;
        }

        /// <summary>
        /// Removes the locations whose extension is in the ';'-separated list.
        /// </summary>
        public void RemoveFileWithExtensions(string extensionList)
        {
            RemoveAll(url => url.HasExtensionIn(extensionList));
        }
    }
}
