using System;

namespace TELTATRO.AppKit
{
    /// <summary>
    /// Files a command class under the Edit menu group.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class EditCommandGroupAttribute : Attribute
    {
    }
}
