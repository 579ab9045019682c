using System;

namespace TELTATRO.AppKit
{
    /// <summary>
    /// Files a command class under the Menu menu group.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class MenuCommandGroupAttribute : Attribute
    {
    }
}
