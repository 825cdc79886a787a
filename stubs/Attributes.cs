// Stand-in for the engine (not the engine itself): the inspector and serializer attributes that
// the scripts carry. Only SerializeField and RequireComponent change what the stand-in does.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public readonly Type[] types;

        /// <summary>
        /// One type only here; Unity's RequireComponent also takes two or three.
        /// </summary>
        public RequireComponent(Type type)
        {
            types = new[] { type };
        }
    }

    public abstract class PropertyAttribute : Attribute
    {
    }

    public class HeaderAttribute : PropertyAttribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public class TooltipAttribute : PropertyAttribute
    {
        public TooltipAttribute(string tooltip)
        {
        }
    }

    public class RangeAttribute : PropertyAttribute
    {
        /// <summary>
        /// Min and max are dropped, unlike Unity, which keeps them.
        /// </summary>
        public RangeAttribute(float min, float max)
        {
        }
    }

    public class MinAttribute : PropertyAttribute
    {
        public MinAttribute(float min)
        {
        }
    }

    public class TextAreaAttribute : PropertyAttribute
    {
    }

    public class HideInInspector : Attribute
    {
    }

    public class ContextMenu : Attribute
    {
        public ContextMenu(string itemName)
        {
        }
    }

    public class ExecuteInEditMode : Attribute
    {
    }
}

namespace UnityEngine.Serialization
{
    public class FormerlySerializedAsAttribute : Attribute
    {
    }
}
