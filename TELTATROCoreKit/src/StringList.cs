using System.Collections.Generic;

namespace TELTATRO.CoreKit {
    /// <summary>
    /// A list of strings.
    /// </summary>
    public class StringList : List<string> {
        public StringList() {
        }

        public StringList(IEnumerable<string> items)
            : base(items) {
        }

        /// <summary>
        /// Adds the value unless the list holds it already.
        /// </summary>
        public void AddUnique(string value) {
            if (!Contains(value))
                Add(value);
        }

        /// <summary>
        /// Removes every item equal to value.
        /// </summary>
        public int RemoveAll(string value) {
            return RemoveAll(item => item == value);
        }
    }
}
