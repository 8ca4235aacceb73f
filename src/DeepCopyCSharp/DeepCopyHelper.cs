/*
 * Makes deep copies by round-tripping objects through BinaryFormatter in memory, for single
 * objects and for lists and string-keyed dictionaries. Every object in the graph must be
 * serializable, or serialization throws.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace DeepCopyCSharp
{
    #region DeepCopyUtils

    internal static class DeepCopyUtils
    {
        /// <summary>
        /// As an extension on object it is offered on every value in this assembly, and the caller
        /// must cast the result back.
        /// </summary>
        public static object DeepCopy(this object target)
        {
            BinaryFormatter bf = new BinaryFormatter();
            using (var ms = new MemoryStream())
            {
                try
                {
                    bf.Serialize(ms, target);
                    ms.Position = 0;
                    return (bf.Deserialize(ms));
                }
                finally
                {
                    ms.Close();
                }
            }
        }
    }
    #endregion
    public static class DeepCopyHelper
    {
        public static T DeepCopy<T>(T target)
        {
            BinaryFormatter bf = new BinaryFormatter();
            using (var ms = new MemoryStream())
            {
                try
                {
                    bf.Serialize(ms, target);
                    ms.Position = 0;
                    return (T)bf.Deserialize(ms);
                }
                finally
                {
                    ms.Close();
                }
            }
        }
    }

    public static class DeepCopyList
    {
        public static List<T> DeepCopy<T>(this List<T> targets)
        {
            List<T> result = new List<T>();
            // Each element is serialized on its own, so two elements that point to the same object
            // become two separate copies.
            foreach (var elem in targets)
            {
                result.Add((T)DeepCopyUtils.DeepCopy(elem));
            }
            return result;
        }
    }

    public static class DeepCopyDictionary
    {
        public static Dictionary<string, T> DeepCopy<T>(this Dictionary<string, T> targets)
        {
            var result = new Dictionary<string, T>();
            foreach (var pair in targets)
            {
                // Keys are copied too, through the same object-level copy as the values.
                result.Add((string)DeepCopyUtils.DeepCopy(pair.Key), (T)DeepCopyUtils.DeepCopy(pair.Value));
            }
            return result;
        }
    }
}
