// Stand-in for Unity's GameObject (UnityEngine): a named holder of components.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        private readonly List<Component> components = new List<Component>();

        public GameObject()
        {
            name = "New Game Object";
        }

        public GameObject(string name)
        {
            this.name = name;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            PlayerLoop.Register(component);
            PlayerLoop.SendMessage(component, "Awake");
            if (component.IsActiveAndEnabled())
            {
                PlayerLoop.SendMessage(component, "OnEnable");
            }
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
            {
                if (component is T && IsAlive(component))
                {
                    return (T)(object)component;
                }
            }
            return default(T);
        }

        internal void RemoveComponent(Component component)
        {
            components.Remove(component);
        }

        internal override void DestroyNow()
        {
            if (destroyed)
            {
                return;
            }
            foreach (Component component in components.ToArray())
            {
                component.DestroyNow();
            }
            base.DestroyNow();
        }
    }
}
