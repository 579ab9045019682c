using System.Globalization;
using System.Runtime.InteropServices;
using TELTATRO.AppKit;
using Word = Microsoft.Office.Interop.Word;

namespace TELTATRO.MsWordInteropKit
{
    /// <summary>
    /// Microsoft Word through its COM server, started when first asked about; Quit closes it.
    /// </summary>
    public class MsWordWrapper
    {
        Word.Application mWord;
        bool mStarted;

        /// <summary>
        /// Word's version (12 for Word 2007); 0 when Word is not installed.
        /// </summary>
        double InstalledVersion
        {
            get
            {
                if (!mStarted)
                {
                    mStarted = true;
                    try
                    {
                        mWord = new Word.Application();
                    }
                    catch (COMException)
                    {
                    }
                }
                return mWord == null ? 0 : double.Parse(mWord.Version, CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// True when Word 2007 or newer, which opens .docx files, is installed.
        /// </summary>
        public virtual bool IsMinimumDocxVersionInstalled(Dialog owner)
        {
            return InstalledVersion >= 12;
        }

        /// <summary>
        /// True when Word 2003 or newer, which saves documents as WordML, is installed.
        /// </summary>
        public virtual bool IsMinimumWordMLVersionInstalled(Dialog owner)
        {
            return InstalledVersion >= 11;
        }

        /// <summary>
        /// Closes Word if this wrapper started it.
        /// </summary>
        public void Quit(bool saveChanges)
        {
            if (mWord != null)
                mWord.Quit(saveChanges);
            mWord = null;
        }
    }
}
