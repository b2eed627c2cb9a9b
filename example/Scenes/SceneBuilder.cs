using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Example
{
    // What a scene file holds: objects, components, the values set in the editor, prefabs, and blank art.
    public static class SceneBuilder
    {
        public static GameObject Obj(string name, GameObject parent = null, bool active = true)
        {
            var go = new GameObject(name);
            if (parent != null)
                go.transform.SetParent(parent.transform, false);
            if (!active)
                go.SetActive(false);
            return go;
        }

        public static T Add<T>(GameObject parent, string name, Action<T> setup = null) where T : Component
        {
            var component = Obj(name, parent).AddComponent<T>();
            setup?.Invoke(component);
            return component;
        }

        // A prefab: an inactive object out of the scene whose clones come out live.
        public static GameObject Prefab(string name, Action<GameObject> build)
        {
            var go = Obj(name);
            build(go);
            Placeholders(go);
            return Host.Prefab(go);
        }

        // Fills the still-empty serialized fields of engine types (GameObject, Transform, tk2d and Unity components)
        // of every component under root with blank placeholder children named after the field, as a scene holds blank art.
        public static void Placeholders(GameObject root)
        {
            foreach (var component in root.GetComponentsInChildren<MonoBehaviour>(true).ToList())
                foreach (var field in SerializedFields(component.GetType()))
                {
                    if (field.GetValue(component) as Object != null)
                        continue;
                    var type = field.FieldType;
                    if (type == typeof(GameObject))
                        field.SetValue(component, Obj(field.Name, component.gameObject));
                    else if (type == typeof(Transform))
                        field.SetValue(component, Obj(field.Name, component.gameObject).transform);
                    else if (IsEngineComponent(type))
                        field.SetValue(component, Obj(field.Name, component.gameObject).AddComponent(Concrete(type)));
                }
        }

        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (; type != null && type != typeof(MonoBehaviour); type = type.BaseType)
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((field.IsPublic || field.IsDefined(typeof(SerializeField))) && !field.IsDefined(typeof(NonSerializedAttribute)))
                        yield return field;
        }

        static bool IsEngineComponent(Type type)
        {
            return typeof(Component).IsAssignableFrom(type) && type.Assembly == typeof(Component).Assembly;
        }

        static Type Concrete(Type type)
        {
            if (!type.IsAbstract)
                return type;
            return type.Assembly.GetTypes().First(t => type.IsAssignableFrom(t) && !t.IsAbstract);
        }
    }
}
