using System.Collections.Generic;

namespace TELTATRO.CoreKit {
    /// <summary>
    /// A list of locations; it enumerates them as Url.
    /// </summary>
    public class UrlList : List<Url> {
        public UrlList() {
        }

        public UrlList(IEnumerable<IUrl> urls) {
            foreach (IUrl url in urls)
                Add(url);
        }

        /// <summary>
        /// Adds the location; an IUrl that is not a Url is added as its Url copy.
        /// </summary>
        public void Add(IUrl url) {
            base.Add(url as Url ?? url.ToUrl());
        }
    }
}
