namespace TELTATRO.AppKit
{
    public class FileCommandGroupAttribute : CommandGroupAttribute
    {
        public FileCommandGroupAttribute()
            : base("File")
        {
        }
    }
}
