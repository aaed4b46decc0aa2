// Stand-in for the Unity engine's UI Toolkit VisualElement (not the real engine): a named node with children.
using System.Collections.Generic;

namespace UnityEngine.UIElements
{
    public class VisualElement
    {
        private readonly List<VisualElement> m_Children = new List<VisualElement>();

        public string name { get; set; }
        public VisualElement parent { get; private set; }

        public void Add(VisualElement child)
        {
            child.parent?.m_Children.Remove(child);
            child.parent = this;
            m_Children.Add(child);
        }

        public IEnumerable<VisualElement> Children() => m_Children;
    }
}
