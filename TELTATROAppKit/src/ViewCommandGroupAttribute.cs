namespace TELTATRO.AppKit
{
    public class ViewCommandGroupAttribute : CommandGroupAttribute
    {
        public ViewCommandGroupAttribute()
            : base("View")
        {
        }
    }
}
