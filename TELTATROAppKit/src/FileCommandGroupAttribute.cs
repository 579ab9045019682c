using System;

namespace TELTATRO.AppKit
{
    /// <summary>
    /// Files a command class under the File menu group.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class FileCommandGroupAttribute : Attribute
    {
    }
}
