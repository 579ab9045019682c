namespace TELTATRO.AppKit
{
    public class MenuCommandGroupAttribute : CommandGroupAttribute
    {
        public MenuCommandGroupAttribute()
            : base("Menu")
        {
        }
    }
}
