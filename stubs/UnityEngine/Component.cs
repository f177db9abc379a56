// Stand-in for Unity's Component and Behaviour (UnityEngine): a part of a GameObject; a Behaviour can be enabled.
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        private GameObject _gameObject;

        public GameObject gameObject
        {
            get { return _gameObject; }
            internal set { _gameObject = value; }
        }

        internal override string GetName()
        {
            return ReferenceEquals(_gameObject, null) ? base.GetName() : _gameObject.name;
        }

        internal override void SetName(string value)
        {
            if (ReferenceEquals(_gameObject, null))
            {
                base.SetName(value);
            }
            else
            {
                _gameObject.name = value;
            }
        }

        internal virtual bool IsActiveAndEnabled()
        {
            return IsAlive(this) && _gameObject != null;
        }
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value)
                {
                    return;
                }
                _enabled = value;
                if (IsAlive(this) && gameObject != null)
                {
                    PlayerLoop.SendMessage(this, value ? "OnEnable" : "OnDisable");
                }
            }
        }

        internal override bool IsActiveAndEnabled()
        {
            return _enabled && base.IsActiveAndEnabled();
        }
    }
}
