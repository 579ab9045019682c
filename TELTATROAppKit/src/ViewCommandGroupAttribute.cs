using System;

namespace TELTATRO.AppKit
{
    /// <summary>
    /// Files a command class under the View menu group.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class ViewCommandGroupAttribute : Attribute
    {
    }
}
