// Stand-in for Odin Inspector's attributes (not the real library): inspector markers with no effect here.
using System;

namespace Sirenix.OdinInspector
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class ShowIfAttribute : Attribute
    {
        public string Condition;
        public ShowIfAttribute(string condition) { Condition = condition; }
    }
}
