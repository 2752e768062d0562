// The start: marks a static method that builds a scene, e.g. [Scene("empty")] static void Empty().
using System;

namespace Player
{
    [AttributeUsage(AttributeTargets.Method)]
    public class SceneAttribute : Attribute
    {
        public readonly string Name;
        public SceneAttribute(string name) { Name = name; }
    }
}
