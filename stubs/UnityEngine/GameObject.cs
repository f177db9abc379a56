// Stand-in for Unity's GameObject (UnityEngine): a named holder of components.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        public GameObject(string name)
        {
            this.name = name;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            PlayerLoop.Register(component);
            PlayerLoop.SendMessage(component, "Awake");
            if (component.IsActiveAndEnabled())
            {
                PlayerLoop.SendMessage(component, "OnEnable");
            }
            return component;
        }
    }
}
