/*
 * Declares a public class named Resources in the editor API namespace; it has no members.
 */
namespace TELTATRO.AlignMdiEditorApi
{
	public class Resources
	{
	}
}
