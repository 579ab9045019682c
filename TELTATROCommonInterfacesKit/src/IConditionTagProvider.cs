/*
 * An interface with no behaviour of its own: implementations supply the list of condition tags,
 * the colour and default state of each, the tags of a file, and the folder and files that hold tag
 * sets.
 */
using System.Drawing;
using TELTATRO.CoreKit;

namespace TELTATRO.CommonInterfacesKit
{
    /// <summary>
    /// Gives the condition tags ("Set.Name") of documents, their colours and states.
    /// </summary>
    public interface IConditionTagProvider
    {
        Color GetConditionTagBackgroundColor(string longname);

        bool GetConditionTagDefaultState(string longname);

        StringList GetConditionTags();

        IUrl GetUserConditionTagExpressionsFile();

        /// <summary>
        /// Beside the returned list, success is a separate out flag; this overload also passes
        /// action by reference, so the implementation can both read and replace it.
        /// </summary>
        StringList SelectConditionTags(StringList current, object refw, ref string action, out bool success);

        StringList SelectConditionTags(StringList current, object refw, out bool success);

        StringList GetAllConditionsForFile(IUrl u);

        StringList GetConditionsForFile(IUrl u);

        IUrl ConditionTagSetFolder { get; }

        UrlList CollectConditionTagSets();
    }
}
