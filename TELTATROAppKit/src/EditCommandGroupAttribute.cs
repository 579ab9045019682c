namespace TELTATRO.AppKit
{
    public class EditCommandGroupAttribute : CommandGroupAttribute
    {
        public EditCommandGroupAttribute()
            : base("Edit")
        {
        }
    }
}
