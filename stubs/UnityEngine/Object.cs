// Stand-in for the Unity engine's Object and the serialization attributes: no engine here.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class SpaceAttribute : Attribute { }

    public class Object
    {
        public string name { get; set; }

        /// <summary>
        /// Copies the original's GameObject with its children and components. Serialized fields are
        /// copied; references into the copied tree point at the copy; UnityEvents start new and empty.
        /// </summary>
        public static T Instantiate<T>(T _original, Transform _parent) where T : Object
        {
            GameObject goOriginal = _original as GameObject ?? ((Component)(Object)_original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();

            GameObject.s_bBuilding = true;
            GameObject goCopy = CopyTree(goOriginal, map);
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component)
                    CopyFields(pair.Key, pair.Value, map);
            GameObject.s_bBuilding = false;

            goCopy.name = goOriginal.name + "(Clone)";
            goCopy.transform.SetParent(_parent);
            return (T)map[_original];
        }

        private static GameObject CopyTree(GameObject _goOriginal, Dictionary<Object, Object> _map)
        {
            GameObject goCopy = new GameObject(_goOriginal.name);
            goCopy.SetActive(_goOriginal.activeSelf);
            _map[_goOriginal] = goCopy;
            _map[_goOriginal.transform] = goCopy.transform;

            foreach (Component component in _goOriginal.m_liComponents)
                if (!(component is Transform))
                    _map[component] = goCopy.Attach((Component)Activator.CreateInstance(component.GetType()));

            foreach (Transform child in _goOriginal.transform.m_liChildren)
                CopyTree(child.gameObject, _map).transform.SetParent(goCopy.transform);

            return goCopy;
        }

        private static void CopyFields(object _from, object _to, Dictionary<Object, Object> _map)
        {
            for (Type type = _from.GetType(); type != typeof(Object); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Public fields marked NonSerialized, and fields of types Unity cannot
                    // serialize, are copied here as well. Unity's Instantiate does not copy them.
                    if (!(field.IsPublic || field.IsDefined(typeof(SerializeField))) || typeof(UnityEventBase).IsAssignableFrom(field.FieldType))
                        continue;

                    // Values are assigned as they are, so a List or a serializable class object is
                    // shared by the original and the copy, and a List of Objects is not remapped.
                    // Unity gives the copy its own deep copy.
                    object value = field.GetValue(_from);
                    if (value is Object obj && _map.TryGetValue(obj, out Object copy))
                        value = copy;
                    else if (value is Object[] arObjects)
                    {
                        Array arCopy = Array.CreateInstance(field.FieldType.GetElementType(), arObjects.Length);
                        for (int i = 0; i < arObjects.Length; i++)
                            arCopy.SetValue(arObjects[i] != null && _map.TryGetValue(arObjects[i], out Object element) ? element : arObjects[i], i);
                        value = arCopy;
                    }

                    field.SetValue(_to, value);
                }
            }
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new()
        {
            return new T();
        }
    }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field)]
    public class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string _strOldName) { }
    }
}
