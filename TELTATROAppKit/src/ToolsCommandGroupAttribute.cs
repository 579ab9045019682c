namespace TELTATRO.AppKit
{
    public class ToolsCommandGroupAttribute : CommandGroupAttribute
    {
        public ToolsCommandGroupAttribute()
            : base("Tools")
        {
        }
    }
}
