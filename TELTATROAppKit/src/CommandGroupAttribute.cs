using System;

namespace TELTATRO.AppKit
{
    /// <summary>
    /// Files a command class under the menu group it belongs to.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public abstract class CommandGroupAttribute : Attribute
    {
        protected CommandGroupAttribute(string groupName)
        {
            GroupName = groupName;
        }

        public string GroupName { get; private set; }
    }
}
