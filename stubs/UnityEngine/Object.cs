// Stand-in for Unity's Object (UnityEngine): a name and Unity's "fake null" (a destroyed Object == null).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        private static readonly List<WeakReference<Object>> allObjects = new List<WeakReference<Object>>();
        private static int nextInstanceId = 1;

        private string _name = "";
        private readonly int instanceId;
        internal bool destroyed;

        public Object()
        {
            instanceId = nextInstanceId++;
            allObjects.Add(new WeakReference<Object>(this));
        }

        public string name
        {
            get { return GetName(); }
            set { SetName(value); }
        }

        internal virtual string GetName()
        {
            return _name;
        }

        internal virtual void SetName(string value)
        {
            _name = value;
        }

        internal static bool IsAlive(Object obj)
        {
            return !ReferenceEquals(obj, null) && !obj.destroyed;
        }

        // Stand-in only (PlayerLoop.Reset): every Object still alive is destroyed, without messages.
        internal static void DestroyAllSilently()
        {
            foreach (WeakReference<Object> reference in allObjects)
            {
                Object obj;
                if (reference.TryGetTarget(out obj))
                {
                    obj.destroyed = true;
                }
            }
            allObjects.Clear();
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aAlive = IsAlive(a);
            bool bAlive = IsAlive(b);
            if (!aAlive && !bAlive)
            {
                return true;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            if (other == null)
            {
                return !IsAlive(this);
            }
            Object otherObject = other as Object;
            if (ReferenceEquals(otherObject, null))
            {
                return false;
            }
            return this == otherObject;
        }

        public override int GetHashCode()
        {
            return instanceId;
        }
    }
}
