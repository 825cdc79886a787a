// Stand-in for the engine's UI, event system and event packages (not the packages themselves):
// graphics, buttons, sliders, pointer events and UnityEvent, written from the scripts' callers.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        /// <summary>
        /// Calls set up as an author does in the editor: copied with their object, pointed at the
        /// copy of their target.
        /// </summary>
        protected readonly List<Delegate> persistent = new List<Delegate>();
        protected readonly List<Delegate> listeners = new List<Delegate>();

        internal void AddPersistent(Delegate call) => persistent.Add(call);

        internal UnityEventBase CopyPersistent(Func<Object, Object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType());
            foreach (var call in persistent)
            {
                copy.persistent.Add(call.Target is Object target ? Delegate.CreateDelegate(call.GetType(), map(target), call.Method) : call);
            }
            return copy;
        }

        protected IEnumerable<Delegate> Calls()
        {
            foreach (var call in persistent.ToArray()) yield return call;
            foreach (var call in listeners.ToArray()) yield return call;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => listeners.Add(call);

        public void Invoke()
        {
            foreach (UnityAction call in Calls()) call();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in Calls()) call(arg0);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
    }

    public interface IEventSystemHandler
    {
    }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public class UIBehaviour : MonoBehaviour
    {
        public bool IsDestroyed() => this == null;
    }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        internal const string DefaultMaterial = "Default UI Material";
        Material ownMaterial;

        public Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;

        /// <summary>
        /// Without one set, each graphic has a default material of its own.
        /// </summary>
        public Material material
        {
            // Unity gives every graphic without a material the one shared default UI material;
            // this stub makes a new one per graphic.
            get => ownMaterial ??= new Material { name = DefaultMaterial };
            set => ownMaterial = value;
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public class RawImage : Graphic
    {
        public Texture texture { get; set; }
    }

    public class Selectable : UIBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        public bool interactable { get; set; } = true;

        public virtual void OnPointerEnter(PointerEventData eventData)
        {
        }

        public virtual void OnPointerExit(PointerEventData eventData)
        {
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public UnityEvent onClick { get; set; } = new UnityEvent();

        /// <summary>
        /// The pointer button is ignored here; Unity's Button reacts only to the left button.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (isActiveAndEnabled && interactable) onClick.Invoke();
        }
    }

    public class Slider : Selectable
    {
        float current;

        public UnityEvent<float> onValueChanged { get; set; } = new UnityEvent<float>();

        /// <summary>
        /// Setting a new value raises onValueChanged.
        /// </summary>
        public float value
        {
            get => current;
            set
            {
                // Unity's Slider clamps the value to its minimum and maximum, 0 to 1 by default,
                // before this check; this stub keeps any value.
                if (current == value) return;
                current = value;
                onValueChanged.Invoke(value);
            }
        }
    }
}
