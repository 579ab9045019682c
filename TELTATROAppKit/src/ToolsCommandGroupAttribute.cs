using System;

namespace TELTATRO.AppKit
{
    /// <summary>
    /// Files a command class under the Tools menu group.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class ToolsCommandGroupAttribute : Attribute
    {
    }
}
