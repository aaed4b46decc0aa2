using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace SaveSystem
{
    /// <summary>
    /// Base for components that hold savable fields. Awake binds them; a subclass that overrides
    /// Awake calls InitializeSavables itself before it reads them.
    /// </summary>
    public class SavableMonobehaviour : MonoBehaviour
    {
        protected virtual void Awake()
        {
            InitializeSavables(this);
        }

        public void InitializeSavables(int depth, int maxDepth)
        {
            InitializeSavables(this, depth, maxDepth);
        }

        /// <summary>
        /// Calls Initialize on every ISavableField serialized in target, looking into nested
        /// serializable classes, structs, lists and arrays down to maxDepth levels.
        /// </summary>
        public static void InitializeSavables(object target, int depth = 0, int maxDepth = 5)
        {
            InitializeSavables(target, depth, maxDepth, new HashSet<object>(ReferenceEqualityComparer.Instance));
        }

        static void InitializeSavables(object target, int depth, int maxDepth, HashSet<object> visited)
        {
            if (target == null || depth > maxDepth || (!target.GetType().IsValueType && !visited.Add(target)))
                return;

            for (Type type = target.GetType(); type != null && IsGameType(type); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!field.IsPublic && !field.IsDefined(typeof(SerializeField)))
                        continue;
                    if (field.IsDefined(typeof(NonSerializedAttribute)))
                        continue;

                    object value = field.GetValue(target);
                    if (InitializeValue(ref value, depth, maxDepth, visited) && field.FieldType.IsValueType)
                        field.SetValue(target, value);
                }
            }
        }

        /// <summary>
        /// Returns true when value is a struct that may have changed and has to be written back.
        /// </summary>
        static bool InitializeValue(ref object value, int depth, int maxDepth, HashSet<object> visited)
        {
            if (value == null)
                return false;

            if (value is ISavableField savableField)
            {
                savableField.Initialize();
                return value.GetType().IsValueType;
            }

            if (value is UnityEngine.Object)
                return false;

            if (value is IList list)
            {
                if (depth >= maxDepth)
                    return false;
                for (int i = 0; i < list.Count; i++)
                {
                    object element = list[i];
                    if (InitializeValue(ref element, depth + 1, maxDepth, visited))
                        list[i] = element;
                }
                return false;
            }

            Type type = value.GetType();
            if (IsGameType(type) && Attribute.IsDefined(type, typeof(SerializableAttribute)) && depth < maxDepth)
            {
                InitializeSavables(value, depth + 1, maxDepth, visited);
                return type.IsValueType;
            }
            return false;
        }

        // Engine and system types hold no savables.
        static bool IsGameType(Type type)
        {
            return type.Assembly != typeof(object).Assembly && type.Assembly != typeof(MonoBehaviour).Assembly;
        }
    }
}
