using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UIElements;
using System;
using System.Linq;


public static class ExtensionMethods
{
    # region bool Extensions

    /// <summary>
    /// Convert a boolean into an integer (true = 1)
    /// </summary>
    /// <param name="boolValue"></param>
    /// <returns></returns>
    public static int ToInt(this bool boolValue)
    {
        if (boolValue)
        {
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// Convert an integer into a bool (true if > 0)
    /// </summary>
    /// <param name="intValue"></param>
    /// <returns></returns>
    public static bool ToBool(this int intValue)
    {
        if (intValue > 0)
        {
            return true;
        }
        return false;
    }

    #endregion

    #region string extensions

    /// <summary>
    /// Transform PascalCase string into Human sentence
    /// </summary>
    /// <param name="text"></param>
    /// <returns></returns>
    public static string Nicify(this string text)
    {
        for (int i = 1; i < text.Length; i++)
        {
             // A space is inserted before an uppercase letter that follows a lowercase one, or
             // that begins a new word after an acronym. Example: "HTMLParserId" becomes "HTML
             // Parser Id".
             if(char.IsUpper(text[i]) && (char.IsLower(text[i-1]) || (i+1 < text.Length && char.IsLower(text[i+1])))){
                text = text.Insert(i, " ");
                // The extra increment skips over the inserted space so the same capital is not
                // tested twice.
                i++;
            }
        }
        // Only the first character is capitalised. An empty string throws here because text[0]
        // does not exist.
        if (char.IsLower(text[0])) text = text[0].ToString().ToUpper() + text.Substring(1);
        return text;
    }

    /// <summary>
    /// Create a string in Lower case with no spaces that can be used to compare 2 strings.
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public static string Simplify(this string text)
    {
        // Only spaces are removed, not tabs or other whitespace. ToLower uses the current culture.
        return text.ToLower().Replace(" ", string.Empty);
    }
    
    #endregion

    #region IEnumerable extensions

    #region Planable types
    /// <summary>
    /// Get the average value of a collection
    /// </summary>
    /// <param name="values"></param>
    /// <returns></returns>
    public static float Average(this IEnumerable<float> values)
    {
        float cumulativeSum = 0;
        int cumulativeCount = 0;
        foreach (var item in values)
        {
            cumulativeSum += item;
            cumulativeCount++;
        }
        // With an empty collection this divides by zero and returns NaN for float; the vector
        // overloads below behave the same per component.
        return cumulativeSum / cumulativeCount;
    }
    #endregion
    #region 3D shapes

    /// <summary>
    /// Get the average values of a collection
    /// </summary>
    /// <param name="points"></param>
    /// <returns></returns>
    public static Vector3 Average(this IEnumerable<Vector3> points)
    {
        Vector3 cumulativeSum = Vector3.zero;
        int cumulativeCount = 0;
        foreach (var item in points)
        {
            cumulativeSum += item;
            cumulativeCount++;
        }
        return cumulativeSum / cumulativeCount;
    }
    #endregion

    #region 2D shapes
    /// <summary>
    /// Get the average values of a collection
    /// </summary>
    /// <param name="points"></param>
    /// <returns></returns>
    public static Vector2 Average(this IEnumerable<Vector2> points)
    {
        Vector2 cumulativeSum = Vector2.zero;
        int cumulativeCount = 0;
        foreach (var item in points)
        {
            cumulativeSum += item;
            cumulativeCount++;
        }
        return cumulativeSum / cumulativeCount;
    }

    #endregion
    #region HashSet

    /// <summary>
    /// Transform a collection into a new HashSet
    /// </summary>
    /// <param name="collection"></param>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    public static HashSet<T> ToHashSet<T>(this IEnumerable<T> collection)
    {
        HashSet<T> hashSet = new HashSet<T>();
        foreach (var item in collection)
        {
            hashSet.Add(item);
        }
        return hashSet;
    }

    #endregion
    #region Basic List

    /// <summary>
    /// Transform a collection into a new list
    /// </summary>
    /// <param name="collection"></param>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    public static List<T> ToList<T>(this IEnumerable<T> collection)
    {
        List<T> list = new List<T>();
        foreach (var item in collection)
        {
            list.Add(item);
        }
        return list;
    }

    #endregion
    #region Min-Max

    /// <summary>
    /// Get the min-max container of a collection of points
    /// </summary>
    /// <param name="points"></param>
    /// <returns></returns>
    public static Bounds Bound(this IEnumerable<Vector3> points)
    {
        // The flag is true until the first point sets the center. The zero-size bounds then grow
        // by Encapsulate, so the box is exactly the min-max of the points. An empty input gives a
        // zero bounds at the origin.
        bool isFirstItem = true;
        Bounds bounds = new Bounds();
        bounds.size = Vector3.zero;
        foreach (var item in points)
        {
            if (isFirstItem)
            {
                isFirstItem = false;
                bounds.center = item;

            }
            else
            {
                bounds.Encapsulate(item);
            }
        }
        return bounds;
    }

    /// <summary>
    /// Get the min-max container of a collection of points
    /// </summary>
    /// <param name="points"></param>
    /// <returns></returns>
    public static Bounds Bound(this IEnumerable<Vector2> points)
    {
        bool isFirstItem = true;
        Bounds bounds = new Bounds();
        bounds.size = Vector3.zero;
        foreach (var item in points)
        {
            if (isFirstItem)
            {
                isFirstItem = false;
                // The Vector2 is widened to a Vector3 with z = 0, so the returned bounds always
                // lie in the z = 0 plane.
                bounds.center = item;

            }
            else
            {
                bounds.Encapsulate(item);
            }
        }
        return bounds;
    }

    /// <summary>
    /// Gets the centroid of a collection of points
    /// </summary>
    /// <param name="points"></param>
    /// <returns></returns>
    public static Vector3 Centroid(this IEnumerable<Vector3> points)
    {
        // This is the center of the bounding box, not the mean of the points. Example: points 0, 0
        // and 10 on x give 5, while Average gives about 3.3.
        return points.Bound().center;
    }

    /// <summary>
    /// Gets the centroid of a collection of points
    /// </summary>
    /// <param name="points"></param>
    /// <returns></returns>
    public static Vector2 Centroid(this IEnumerable<Vector2> points)
    {
        return points.Bound().center;
    }

    #endregion
    #region Others
    /// <summary>
    /// Get the Name of a collection of objects
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="collection"></param>
    /// <returns></returns>
    public static List<string> NameList<T>(this IEnumerable<T> collection)where T : UnityEngine.Object
    {
        List<string> myList = new List<string>();
        foreach (var obj in collection)
        {
            myList.Add(obj.name);
        }
        return myList;
    }

    /// <summary>
    /// Get an item from a list with its name as reference
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="list"></param>
    /// <param name="name"></param>
    /// <returns></returns>
    public static T GetObjectByName<T>(this IEnumerable<T> list, string name) where T : UnityEngine.Object
    {
        foreach (var elem in list)
        {
            // Names match after lowercasing and removing spaces, so "Main Menu" and "mainmenu" are
            // equal. The first match in enumeration order wins.
            if (elem.name.Simplify() == name.Simplify()) return elem;
        }
        return null;
    }
    /// <summary>
    /// Confirm if a collection contains an object with a given name
    /// </summary>
    /// <param name="list"></param>
    /// <param name="name"></param>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    public static bool ContainsObjectWithName<T>(this IEnumerable<T> list, string name) where T : UnityEngine.Object
    {
        foreach (var elem in list)
        {
            if (elem.name.Simplify() == name.Simplify()) return true;
        }
        return false;
    }

    /// <summary>
    /// Confirm if a collection contains an object with a given name. If yes fill the out variable.
    /// </summary>
    /// <param name="list"></param>
    /// <param name="name"></param>
    /// <param name="outValue"></param>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    public static bool ContainsObjectWithName<T>(this IEnumerable<T> list, string name, out T outValue) where T : UnityEngine.Object
    {
        foreach (var elem in list)
        {
            if (elem.name.Simplify() == name.Simplify())
            {
                outValue = elem;
                return true;
            }
        }
        outValue = null;
        return false;
    }

    /// <summary>
    /// Determine if an array contains a value/and provide its index through an out parameter
    /// </summary>
    /// <param name="array">
    /// The array instance
    /// </param>
    /// <param name="value">
    /// The value we are looking for
    /// </param>
    /// <param name="index">
    /// The first index at which we found a match.
    /// <br></br>
    /// If no index is found we return 0
    /// </param>
    /// <typeparam name="T">
    /// The type of our array instance
    /// </typeparam>
    /// <returns>
    /// True if we find an index, false if we don't.
    /// </returns>
    public static bool Contains<T>(this T[] array, T value, out int index)
    {
        // index stays 0 when nothing is found, which is also a valid index. Check the return value
        // rather than index.
        index = 0;
        for (int i = 0; i < array.Length; i++)
        {
            // Equals is called on the array element, so a null element throws a
            // NullReferenceException.
            if (array[i].Equals(value))
            {
                index = i;
                return true;
            }
        }
        return false;
    }

    public static bool Contains<T>(this T[] array, T value)
    {
        int index;
        return array.Contains(value, out index);
    }

    public static bool ContainsValue<T>(this IEnumerable<T> collection, T value)
    {
        foreach (var item in collection)
        {
            if (item.Equals(value)) return true;
        }
        return false;
    }

    public static string ToStringValueChain<T>(this IEnumerable<T> collection)
    {
        string text = "";
        bool firstItem = true;
        foreach (var item in collection)
        {
            if (firstItem)
            {
                firstItem = false;
            }
            else
            {
                // The separator goes only between items. Example: [1,2,3] gives "1 | 2 | 3", and
                // an empty input gives "".
                text += " | ";
            }
            text += item.ToString();
        }
        return text;
    }

    /// <summary>
    /// Extract a specific value from a collection and add it to a list
    /// </summary>
    /// <param name="collection"></param>
    /// <param name="function"></param>
    /// <typeparam name="Tsource"></typeparam>
    /// <typeparam name="Ttarget"></typeparam>
    /// <returns></returns>
    public static List<Ttarget> ExtractListFromCollection<Tsource, Ttarget>(this IEnumerable<Tsource> sourceCollection, Func<Tsource, Ttarget> function)
    {
        List<Ttarget> resList = new List<Ttarget>();
        foreach (var item in sourceCollection)
        {
            resList.Add(function.Invoke(item));
        }
        return resList;
    }

    public static List<Ttarget> Test<Tsource, Ttarget>(this IEnumerable<Tsource> sourceCollection)
    {
        return null;
    }


    #endregion
    #endregion

    #region Array Extensions

    /// <summary>
    /// Copy an array
    /// </summary>
    /// <param name="array"></param>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    public static T[] Copy<T>(this T[] array)
    {
        T[] newArray = new T[array.Length];
        for (int i = 0; i < array.Length; i++)
        {
            newArray[i] = array[i];
        }
        return newArray;
    }

    /// <summary>
    /// Get the last element of an array (basically the same as myArray[myArray.Length -1])
    /// </summary>
    /// <param name="array"></param>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    public static T Last<T>(this T[] array)
    {
        return array[array.Length - 1];
    }

    /// <summary>
    /// Merge 2 collections together into the same array
    /// </summary>
    /// <param name="A"></param>
    /// <param name="B"></param>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    public static T[] UnionArray<T>(IEnumerable<T> A, IEnumerable<T> B)
    {
        // Each collection is enumerated twice, once to count and once to copy, so both must give
        // the same items on every pass.
        int length = 0;
        foreach (var a in A)
        {
            length++;
        }
        foreach (var a in B)
        {
            length++;
        }

        T[] unionArray = new T[length];
        int index = 0;

        foreach (var a in A)
        {
            unionArray[index] = a;
            index++;
        }
        foreach (var a in B)
        {
            unionArray[index] = a;
            index++;
        }
        return unionArray;
    }

    /// <summary>
    /// Add an item to a collection into an array
    /// </summary>
    /// <param name="itemToAdd"></param>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    public static T[] UnionArray<T>(IEnumerable<T> collection, T itemToAdd)
    {
        return UnionArray(collection, new[] { itemToAdd });
    }

    /// <summary>
    /// An array cannot grow in place, so the merged array is returned for the caller to keep.
    /// </summary>
    public static T[] Add<T>(this T[] array, T itemToAdd)
    {
        return UnionArray(collection: array, itemToAdd);
    }

    public static T[] Add<T>(this T[] array, IEnumerable<T> collectionToAdd)
    {
        return UnionArray(array, collectionToAdd);
    }
    #endregion

    #region List Extensions

    /// <summary>
    /// Resize a list to fit a given size
    /// </summary>
    /// <param name="myList"></param>
    /// <param name="size"></param>
    /// <typeparam name="T"></typeparam>
    public static void Resize<T>(this List<T> list, int size)
    {
        if (list.Count != size)
        {
            int difference = size - list.Count;
            if (difference > 0)
            {
                // Growth appends default(T) values: null for reference types and zero for numbers.
                list.AddRange(new T[difference]);
            }
            else
            {
                // Shrinking removes entries from the end, keeping the first size items. A negative
                // size throws.
                list.RemoveRange(size, -difference);
            }
        }
    }

    /// <summary>
    /// Delete all empty index in a list
    /// </summary>
    /// <param name="list"></param>
    /// <typeparam name="T"></typeparam>
    public static void CleanList<T>(this List<T> list)
    {
        for (var i = list.Count - 1; i > -1; i--)
        {
            // Equals(null) also catches destroyed Unity objects, which compare equal to null while
            // the C# reference is still set. The loop runs backwards so RemoveAt does not shift
            // indices that are still to be visited.
            if (list[i] == null || list[i].Equals(null))
            {
                list.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Get the last element of a List (basically the same as myList[myList.Count -1])
    /// </summary>
    /// <param name="list"></param>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    public static T Last<T>(this List<T> list)
    {
        return list[list.Count - 1];
    }

    /// <summary>
    /// Get the index that corresponds to an item
    /// </summary>
    /// <param name="list"></param>
    /// <param name="value"></param>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    public static bool Contains<T>(this List<T> list, T item, out int index)
    {
        // The list is scanned twice, by Contains and then IndexOf. index is the first occurrence,
        // or 0 when the item is absent.
        if (list.Contains(item))
        {
            index = list.IndexOf(item);
            return true;
        }
        index = 0;
        return false;
    }

    /// <summary>
    /// Remove each occurrence of an item from a list
    /// </summary>
    /// <param name="list"></param>
    /// <param name="item"></param>
    /// <typeparam name="T"></typeparam>
    public static void RemoveEach<T>(this List<T> list, T item)
    {
        // Each pass rescans from the start, so removing n copies costs about n full scans.
        while (list.Contains(item))
        {
            list.Remove(item);
        }
    }

    /// <summary>
    /// Add items to list
    /// </summary>
    /// <param name="list"></param>
    /// <param name="toAdd"></param>
    /// <typeparam name="T"></typeparam>
    public static void Add<T>(this List<T> list, IEnumerable<T> toAdd)
    {
        foreach (T item in toAdd)
        {
            list.Add(item);
        }
    }

    /// <summary>
    /// Go find all articles from a ressource folder
    /// </summary>
    /// <param name="list"></param>
    /// <typeparam name="T"></typeparam>
    public static void GetMissingItemsFromRessource<T>(this List<T> list, string folderName) where T : ScriptableObject
    {
        list.CleanList();
        Debug.Log("Get Missing Articles");

        // Resources.LoadAll searches the folder relative to any Resources directory. Items already
        // in the list, compared by reference, are skipped.
        T[] itemList = Resources.LoadAll<T>(folderName);

        foreach (var item in itemList)
        {
            Debug.Log("picture found");
            if (!list.Contains(item))
            {
                list.Add(item);
            }
        }
    }

    /// <summary>
    /// Sort a list in order of the objects' name
    /// </summary>
    /// <param name="list"></param>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    public static List<T> Sorted<T>(this List<T> list) where T : UnityEngine.Object
    {
        // OrderBy is a stable sort, so objects with equal names keep their relative order.
        return list.OrderBy(obj => obj.name).ToList();
    }
    /// <summary>
    /// Sort an array in order of the objects' name
    /// </summary>
    /// <param name="list"></param>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    public static T[] Sorted<T>(this T[] array) where T : UnityEngine.Object
    {
        return array.OrderBy(obj => obj.name).ToArray();
    }


    #endregion

    #region HashSet Extensions
    /// <summary>
    /// Transform a hashSet into a list
    /// </summary>
    /// <param name="hashSet"></param>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    public static List<T> ToList<T>(this HashSet<T> hashSet)
    {
        List<T> myList = new List<T>();
        foreach (var item in hashSet)
        {
            myList.Add(item);
        }
        return myList;
    }

    /// <summary>
    /// Transform a hashSet into an Array
    /// </summary>
    /// <param name="hashSet"></param>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    public static T[] ToArray<T>(this HashSet<T> hashSet)
    {
        return hashSet.ToList().ToArray();
    }
    #endregion
    #region Dictionary Extensions

    /// <summary>
    /// Use an input string to find a simplified key in a dictionnary
    /// </summary>
    /// <param name="dictionnary"></param>
    /// <param name="text"></param>
    /// <returns></returns>
    public static bool ContainsSimplifiedKey<T>(this Dictionary<string, T> dictionnary, string text)
    {
        foreach (string key in dictionnary.Keys)
        {
            if (key.Simplify() == text.Simplify())
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Use an input string to find a simplified key in a dictionnary and return its value
    /// </summary>
    /// <param name="dictionnary"></param>
    /// <param name="text"></param>
    /// <param name="value"></param>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    public static bool ContainsSimplifiedKey<T>(this Dictionary<string, T> dictionnary, string text, out T value)
    {
        foreach (string key in dictionnary.Keys)
        {
            // value is assigned before the comparison, so on a match it holds the value for the
            // key that matched. Only the first key whose simplified form matches is used.
            value = dictionnary[key];
            if (key.Simplify() == text.Simplify())
            {
                return true;
            }
        }
        value = default(T);
        return false;
    }

    /// <summary>
    /// Create a copy of a dictionnary
    /// </summary>
    /// <param name="dictionnary"></param>
    /// <typeparam name="TKey"></typeparam>
    /// <typeparam name="TValue"></typeparam>
    public static Dictionary<TKey, TValue> Copy<TKey, TValue>(this Dictionary<TKey, TValue> dictionnary)
    {
        Dictionary<TKey, TValue> newDictionnary = new Dictionary<TKey, TValue>();
        foreach (TKey key in dictionnary.Keys)
        {
            // Keys and values are copied by reference, so reference-type values are shared with
            // the source.
            newDictionnary.Add(key, dictionnary[key]);
        }
        return newDictionnary;
    }
    /// <summary>
    /// Create a copy of a dictionnary
    /// </summary>
    /// <param name="dictionnary"></param>
    /// <typeparam name="TKey"></typeparam>
    /// <typeparam name="TValue"></typeparam>
    public static SerializedDictionary<TKey, TValue> Copy<TKey, TValue>(this SerializedDictionary<TKey, TValue> dictionnary)
    {
        SerializedDictionary<TKey, TValue> newDictionnary = new SerializedDictionary<TKey, TValue>();
        foreach (TKey key in dictionnary.Keys)
        {
            newDictionnary.Add(key, dictionnary[key]);
        }
        return newDictionnary;
    }

    /// <summary>
    /// Transforms a dictionnary (Key = value, value = key)
    /// </summary>
    /// <param name="dictionnary"></param>
    /// <typeparam name="T1"></typeparam>
    /// <typeparam name="T2"></typeparam>
    /// <returns></returns>
    public static Dictionary<T2, List<T1>> InverseDictionnary<T1, T2>(this Dictionary<T1, T2> dictionnary)
    {
        Dictionary<T2, List<T1>> inverseDictionnary = new Dictionary<T2, List<T1>>();
        foreach (KeyValuePair<T1, T2> keyValuePair in dictionnary)
        {
            // Several keys can share a value, so each value maps to the list of all its keys, in
            // the dictionary's enumeration order.
            if (!inverseDictionnary.ContainsKey(keyValuePair.Value))
            {
                inverseDictionnary.Add(keyValuePair.Value, new List<T1> { keyValuePair.Key });
            }
            else
            {
                inverseDictionnary[keyValuePair.Value].Add(keyValuePair.Key);
            }
        }
        return inverseDictionnary;
    }
    #endregion

    #region Vector2 Extensions
    /// <summary>
    /// Return a list with this Vector2 values
    /// </summary>
    /// <param name="vector"></param>
    /// <returns></returns>
    public static List<float> ToList(this Vector2 vector)
    {
        List<float> values = new List<float>();
        values.Add(vector.x);
        values.Add(vector.y);
        return values;
    }
    /// <summary>
    /// Return an array with this Vector2 values
    /// </summary>
    /// <param name="vector"></param>
    /// <returns></returns>
    public static float[] ToArray(this Vector2 vector)
    {
        return new[] { vector.x, vector.y };
    }
    /// <summary>
    /// Returns a new Vector2 with the collections values
    /// </summary>
    /// <param name="collection"></param>
    /// <returns></returns>
    public static Vector2 ToVector2(this IEnumerable<float> collection)
    {
        Vector2 newVector = new Vector2();
        // index counts the vector slot being filled. Extra items are ignored by returning early,
        // and missing items leave that component at 0. Example: {4} gives (4, 0).
        int index = 1;

        foreach (var value in collection)
        {
            switch (index)
            {
                case 1:
                    newVector.x = value;
                    index++;
                    break;
                case 2:
                    newVector.y = value;
                    return newVector;
            }
        }
        return newVector;
    }

    /// <summary>
    /// Returns a new Vector2 with x and y values switch
    /// </summary>
    /// <param name="vector"></param>
    /// <returns></returns>
    public static Vector2 SwitchXY(this Vector2 vector)
    {
        return new Vector2(vector.y, vector.x);
    }

    /// <summary>
    /// Returns a copy of this vector with a rotation
    /// </summary>
    /// <param name="vector"></param>
    /// <param name="degrees"></param>
    /// <returns></returns>
    public static Vector2 Rotate(this Vector2 vector, float degrees)
    {
        // A positive angle rotates counter-clockwise, using the standard 2D rotation matrix.
        float sin = Mathf.Sin(degrees * Mathf.Deg2Rad);
        float cos = Mathf.Cos(degrees * Mathf.Deg2Rad);

        // The original x and y are kept because x is overwritten before y is computed.
        float tx = vector.x;
        float ty = vector.y;

        vector.x = (cos * tx) - (sin * ty);
        vector.y = (sin * tx) + (cos * ty);
        return vector;
    }
    /// <summary>
    /// Returns the Vector2 with min values in a collection
    /// </summary>
    /// <param name="collection"></param>
    /// <returns></returns>
    public static Vector2 Min(this IEnumerable<Vector2> collection)
    {
        // The first item seeds the running min so the zero vector never takes part. An empty
        // collection returns (0, 0).
        bool firstValue = false;
        Vector2 minValues = new Vector2();
        foreach (Vector2 item in collection)
        {
            if (!firstValue)
            {
                firstValue = true;
                minValues = item;
            }
            else
            {
                minValues = Vector2.Min(minValues, item);
            }
        }
        return minValues;
    }

    /// <summary>
    /// Returns the Vector2 with max values in a collection
    /// </summary>
    /// <param name="collection"></param>
    /// <returns></returns>
    public static Vector2 Max(this IEnumerable<Vector2> collection)
    {
        bool firstValue = false;
        Vector2 maxValues = new Vector2();
        foreach (Vector2 item in collection)
        {
            if (!firstValue)
            {
                firstValue = true;
                maxValues = item;
            }
            else
            {
                maxValues = Vector2.Max(maxValues, item);
            }
        }
        return maxValues;
    }

    #endregion
    #region Vector2Int Extensions
    /// <summary>
    /// Return a list with this Vector2Int values
    /// </summary>
    /// <param name="vector"></param>
    /// <returns></returns>
    public static List<int> ToList(this Vector2Int vector)
    {
        List<int> values = new List<int>();
        values.Add(vector.x);
        values.Add(vector.y);
        return values;
    }

    /// <summary>
    /// Return an array with this Vector2Int values
    /// </summary>
    /// <param name="vector"></param>
    /// <returns></returns>
    public static int[] ToArray(this Vector2Int vector)
    {
        return new[] { vector.x, vector.y };
    }

    /// <summary>
    /// Returns a new Vector2Int with the collections values
    /// </summary>
    /// <param name="collection"></param>
    /// <returns></returns>
    public static Vector2Int ToVector2Int(this IEnumerable<int> collection)
    {
        Vector2Int newVector = new Vector2Int();
        int index = 1;

        foreach (var value in collection)
        {
            switch (index)
            {
                case 1:
                    newVector.x = value;
                    index++;
                    break;
                case 2:
                    newVector.y = value;
                    return newVector;
            }
        }
        return newVector;
    }

    /// <summary>
    /// Returns a new Vector2Int with x and y values switch
    /// </summary>
    /// <param name="vector"></param>
    /// <returns></returns>
    public static Vector2Int SwitchXY(this Vector2Int vector)
    {
        return new Vector2Int(vector.y, vector.x);
    }

    #endregion

    # region Vector3 Extensions

    /// <summary>
    /// Return a list with this Vector3 values
    /// </summary>
    /// <param name="vector"></param>
    /// <returns></returns>
    public static List<float> ToList(this Vector3 vector)
    {
        List<float> values = new List<float>();
        values.Add(vector.x);
        values.Add(vector.y);
        values.Add(vector.z);
        return values;
    }
    /// <summary>
    /// Return an array with this Vector3 values
    /// </summary>
    /// <param name="vector"></param>
    /// <returns></returns>
    public static float[] ToArray(this Vector3 vector)
    {
        return new[] { vector.x, vector.y, vector.z };
    }

    /// <summary>
    /// Returns a new Vector3 with the collections values
    /// </summary>
    /// <param name="collection"></param>
    /// <returns></returns>
    public static Vector3 ToVector3(this IEnumerable<float> collection)
    {
        Vector3 newVector = new Vector3();
        int index = 1;
        foreach (var value in collection)
        {
            switch (index)
            {
                case 1:
                    newVector.x = value;
                    index++;
                    break;
                case 2:
                    newVector.y = value;
                    index++;
                    break;
                case 3:
                    newVector.z = value;
                    return newVector;
            }
        }
        return newVector;
    }

    /// <summary>
    /// Returns a base direction projected on a horizontal plane 
    /// </summary>
    /// <param name="baseDirection"></param>
    /// <returns></returns>
    public static Vector3 HorizontalDirection(this Vector3 baseDirection)
    {
        // A vertical vector projects to zero, and normalizing zero returns Vector3.zero.
        return Vector3.ProjectOnPlane(baseDirection, Vector3.up).normalized;
    }

    /// <summary>
    /// Inversly Scale a vector (vector.x /= scale.x)
    /// </summary>
    /// <param name="vector"></param>
    /// <param name="scale"></param>
    /// <param name="vector"></param>
    /// <returns></returns>
    public static void InverseScale(this ref Vector3 vector, Vector3 scale)
    {
        // A zero scale component yields infinity or NaN in that component.
        vector.x /= scale.x;
        vector.y /= scale.y;
        vector.z /= scale.z;
    }


    /// <summary>
    /// Inversly Scale a vector without inferring side effects (returns vector.x / scale.x)
    /// </summary>
    /// <param name="vector"></param>
    /// <param name="scale"></param>
    /// <param name="vector"></param>
    /// <returns></returns>
    public static Vector3 InverseScale(Vector3 vector, Vector3 scale)
    {
        vector.x /= scale.x;
        vector.y /= scale.y;
        vector.z /= scale.z;
        return vector;
    }

    #endregion
    #region Vector3Int Extensions

    /// <summary>
    /// Return a list with this Vector3Int values
    /// </summary>
    /// <param name="vector"></param>
    /// <returns></returns>
    public static List<int> ToList(this Vector3Int vector)
    {
        List<int> values = new List<int>();
        values.Add(vector.x);
        values.Add(vector.y);
        values.Add(vector.z);
        return values;
    }
    /// <summary>
    /// Return an array with this Vector3Int values
    /// </summary>
    /// <param name="vector"></param>
    /// <returns></returns>
    public static int[] ToArray(this Vector3Int vector)
    {
        return new[] { vector.x, vector.y, vector.z };
    }

    /// <summary>
    /// Returns a new Vector3Int with the collections values
    /// </summary>
    /// <param name="collection"></param>
    /// <returns></returns>
    public static Vector3Int ToVector3Int(this IEnumerable<int> collection)
    {
        Vector3Int newVector = new Vector3Int();
        int index = 1;
        foreach (var value in collection)
        {
            switch (index)
            {
                case 1:
                    newVector.x = value;
                    index++;
                    break;
                case 2:
                    newVector.y = value;
                    index++;
                    break;
                case 3:
                    newVector.z = value;
                    return newVector;
            }
        }
        return newVector;
    }

    #endregion




    # region Vector4 Extensions
    /// <summary>
    /// Return a list with this Vector4 values
    /// </summary>
    /// <param name="vector"></param>
    /// <returns></returns>
    public static List<float> ToList(this Vector4 vector)
    {
        List<float> values = new List<float>();
        values.Add(vector.x);
        values.Add(vector.y);
        values.Add(vector.z);
        values.Add(vector.w);
        return values;
    }

    /// <summary>
    /// Return an array with this Vector4 values
    /// </summary>
    /// <param name="vector"></param>
    /// <returns></returns>
    public static float[] ToArray(this Vector4 vector)
    {
        return new[] { vector.x, vector.y, vector.z, vector.w };
    }

    /// <summary>
    /// Returns a new Vector4 with the collections values
    /// </summary>
    /// <param name="collection"></param>
    /// <returns></returns>
    public static Vector4 ToVector4(this IEnumerable<float> collection)
    {
        Vector4 newVector = new Vector4();
        int index = 1;
        foreach (var value in collection)
        {
            switch (index)
            {
                case 1:
                    newVector.x = value;
                    index++;
                    break;
                case 2:
                    newVector.y = value;
                    index++;
                    break;
                case 3:
                    newVector.z = value;
                    index++;
                    break;
                case 4:
                    newVector.w = value;
                    return newVector;
            }
        }
        return newVector;
    }

    /// <summary>
    /// Returns a new Vector that represents a rect (x = rect.position.x; y = rect.position.y; z = rect.size.x, w = rect.size.y)
    /// </summary>
    /// <param name="rect"></param>
    /// <returns></returns>        
    public static Vector4 ToVector(this Rect rect)
    {
        return new Vector4(rect.position.x, rect.position.y, rect.size.x, rect.size.y);
    }
    /// <summary>
    /// Returns a new Rect from a Vector (Using x and y as positions and z and w as sizes)
    /// </summary>
    /// <param name="vector"></param>
    /// <returns></returns>
    public static Rect ToRect(this Vector4 vector)
    {
        return new Rect(vector.x, vector.y, vector.z, vector.w);
    }
    #endregion
    #region Rect Extensions
    /// <summary>
    /// Returns the closest position relative to the rect and the input point
    /// </summary>
    /// <param name="rect"></param>
    /// <param name="point"></param>
    /// <returns></returns>
    public static Vector2 NearestPoint(this Rect rect, Vector2 point)
    {
        // A point inside the rect comes back unchanged, so Distance below is 0 for inner points.
        point.x = Mathf.Clamp(point.x, rect.xMin, rect.xMax);
        point.y = Mathf.Clamp(point.y, rect.yMin, rect.yMax);

        return point;
    }
    /// <summary>
    /// Gets the distance between the point start argument and a the nearest point on a rect
    /// </summary>
    /// <param name="rect"></param>
    /// <param name="point"></param>
    /// <returns></returns>
    public static float Distance(this Rect rect, Vector2 point)
    {
        Vector2 nearestPoint = rect.NearestPoint(point);
        return Vector2.Distance(point, nearestPoint);
    }
    /// <summary>
    /// Gets the rect of a screen space RectTransform in world space
    /// </summary>
    /// <param name="rectTransform"></param>
    /// <returns></returns>
    public static Rect WorldSpaceRect(this RectTransform rectTransform)
    {
        Vector3[] corners = new Vector3[4];
        rectTransform.GetWorldCorners(corners);

        // Both extremes start at corner 0 and are widened by the other three corners. The result
        // is an axis-aligned box in world x/y that ignores z.
        Vector2 position1 = corners[0];
        Vector2 position2 = corners[0];

        for (int i = 1; i < corners.Length; i++)
        {
            position1 = Vector2.Min(position1, corners[i]);
            position2 = Vector2.Max(position2, corners[i]);
        }
        Vector2 size = position2 - position1;
        // After Min/Max the size is already non-negative. Abs only guards the Rect constructor
        // against sign issues.
        size.x = Mathf.Abs(size.x);
        size.y = Mathf.Abs(size.y);

        return new Rect(position1, size);
    }

    /// <summary>
    /// Gets the point the closest to the input point on a rectTransform (Made for world-space canvas)
    /// </summary>
    /// <param name="rect"></param>
    /// <param name="point"></param>
    /// <returns></returns>
    public static Vector3 NearestPoint(this RectTransform rectTransform, Vector3 point)
    {
        //THIS FUNCTION ONLY WORKS FOR WORLD SPACE RECTTRANSFORMS!

        Vector3[] corners = new Vector3[4];
        rectTransform.GetWorldCorners(corners);

        // This rotates the rect's left edge (corner 0 to corner 1) onto world up and its bottom edge
        // (corner 0 to corner 3) onto world right, so height runs along y and width along x before
        // clamping.
        Quaternion quaternion = Quaternion.Inverse(Quaternion.LookRotation(Vector3.Cross(corners[3] - corners[0], corners[1] - corners[0]), corners[1] - corners[0]));

        // The point is moved so corner 0 is the origin. The clamps then run from 0 to the edge
        // lengths.
        point -= corners[0];
        point = quaternion * point;

        // Width is the distance from corner 0 to corner 3 and height from corner 0 to corner 1,
        // following GetWorldCorners' order: bottom-left, top-left, top-right, bottom-right.
        point.x = Mathf.Clamp(point.x, 0, Vector3.Distance(corners[0], corners[3]));
        point.y = Mathf.Clamp(point.y, 0, Vector3.Distance(corners[0], corners[1]));
        // Zeroing z flattens the point onto the rect's plane before it is rotated back and shifted
        // to world space.
        point.z = 0;

        point = Quaternion.Inverse(quaternion) * point;

        point = point + corners[0];
        return point;
    }


    #endregion

    #region Pair Extensions

    public static Vector2 ToVector(this Pair<float> pair)
    {
        return new Vector2(pair.x, pair.y);
    }
    public static Vector2Int ToVector(this Pair<int> pair)
    {
        return new Vector2Int(pair.x, pair.y);
    }
    public static Vector2 ToVector(this Pair<float, float> pair)
    {
        return new Vector2(pair.x, pair.y);
    }
    public static Vector2Int ToVector(this Pair<int, int> pair)
    {
        return new Vector2Int(pair.x, pair.y);
    }
    public static Pair<float> ToPair(this Vector2 vector)
    {
        return new Pair<float>(vector.x, vector.y);
    }

    public static Pair<int> ToPair(this Vector2Int vector)
    {
        return new Pair<int>(vector.x, vector.y);
    }

    public static void Add<T0, T1>(this List<Pair<T0, T1>> pairList, T0 x, T1 y)
    {
        pairList.Add(new Pair<T0, T1>(x, y));
    }

    public static Vector3 ToVector(this Triple<float> triple)
    {
        return new Vector3(triple.x, triple.y, triple.z);
    }

    public static Vector3Int ToVector(this Triple<int> triple)
    {
        return new Vector3Int(triple.x, triple.y, triple.z);
    }

    public static Vector3 ToVector(this Triple<float, float, float> triple)
    {
        return new Vector3(triple.x, triple.y, triple.z);
    }

    public static Vector3Int ToVector(this Triple<int, int, int> triple)
    {
        return new Vector3Int(triple.x, triple.y, triple.z);
    }

    public static Triple<float> ToTriple(this Vector3 vector)
    {
        return new Triple<float>(vector.x, vector.y, vector.z);
    }

    public static Triple<int> ToTriple(this Vector3Int vector)
    {
        return new Triple<int>(vector.x, vector.y, vector.z);
    }


    #endregion

    #region Animator Extension
    /// <summary>
    /// Convenience Method for setting animator parameter on specific circumstance
    /// </summary>
    /// <param name="animator"></param>
    /// <param name="instructions">
    /// <br>
    /// 3 possible scenarios </br> 
    /// _ "parameterType, parameterName, value" (sets the Animator's parameter to the given value)
    /// _ "bool, parameterName, invert" (inverts the current value of the bool parameter)
    /// _ "trigger, triggerName, reset" (reset the given trigger)
    /// 
    /// </br>
    /// </param>
    public static void SetParameter(this Animator animator, string instructions)
    {

        // Parts are not trimmed, so "float, speed, 1" fails to match because of the leading
        // spaces. Use "float,speed,1".
        string[] setting = instructions.Split(',');
        if (setting.Length != 3)
        {
            Debug.LogWarning($"invalid set of instructions for Animator.SetParameter in <b>{animator.name}</b>");
            return;
        }

        // An unknown type is silently ignored, as are unparsable values, which return without
        // logging.
        switch (setting[0])
        {
            case "float":
                // float.TryParse uses the current culture, so "0.5" can fail where the decimal
                // separator is a comma.
                if (!float.TryParse(setting[2], out var floatValue)) return;

                animator.SetFloat(setting[1], floatValue);
                break;

            case "int":
                if (!int.TryParse(setting[2], out var intValue)) return;

                animator.SetInteger(setting[1], intValue);
                break;

            case "bool":
                if (setting[2] == "invert")
                {
                    animator.SetBool(setting[1], !animator.GetBool(setting[1]));
                    return;
                }
                if (!bool.TryParse(setting[2], out var boolValue)) return;

                animator.SetBool(setting[1], boolValue);
                break;

            case "trigger":
                // Only "reset" is handled for triggers. Any other third part does nothing,
                // including setting the trigger.
                if (setting[2] == "reset") animator.ResetTrigger(setting[1]);

                break;
        }
    }
    #endregion

    #region Mesh Extensions

    public static Mesh Copy(this Mesh mesh)
    {
        // The triangles cover all submeshes merged into one.
        return new Mesh
        {
            vertices = mesh.vertices,
            normals = mesh.normals,
            bounds = mesh.bounds,
            colors = mesh.colors,
            tangents = mesh.tangents,
            triangles = mesh.triangles,
            uv = mesh.uv,
            uv2 = mesh.uv2,
            uv3 = mesh.uv3,
            uv4 = mesh.uv4,
            uv5 = mesh.uv5,
            uv6 = mesh.uv6,
            uv7 = mesh.uv7,
            uv8 = mesh.uv8,
        };
    }

    /// <summary>
    /// Appends a mesh inside a given sub mesh of this mesh
    /// </summary>
    /// <param name="baseMesh"></param>
    /// <param name="newMesh"></param>
    /// <param name="subMeshIndex"></param>
    public static void Append(this Mesh baseMesh, Mesh newMesh, int subMeshIndex = 0)
    {
        // This must be read before vertices are replaced, because the new mesh's triangle indices
        // are offset by the old vertex count. Example: base has 10 vertices, new triangle (0,1,2)
        // becomes (10,11,12).
        int vertexIndex = baseMesh.vertexCount;
        List<Vector3> vertices = new List<Vector3>(baseMesh.vertices);
        // Only the triangles of subMeshIndex are kept and extended, and the combined list is
        // written back to that submesh alone by SetTriangles below.
        List<int> indices = new List<int>(baseMesh.GetTriangles(subMeshIndex));
        Color[] colors = baseMesh.colors.Copy();
        // A mesh without vertex colors returns an empty array. It is padded with default colors so
        // the merged color array matches the merged vertex count.
        if (colors.Length == 0)
        {
            colors = new Color[baseMesh.vertices.Length];
        }
        // All UV channels are computed from the untouched base mesh before vertices are
        // reassigned, so the padding lengths use the original vertex count.
        Vector2[] uvs1 = AppendedUV(baseMesh, baseMesh.uv, newMesh, newMesh.uv);
        Vector2[] uvs2 = AppendedUV(baseMesh, baseMesh.uv2, newMesh, newMesh.uv2);
        Vector2[] uvs3 = AppendedUV(baseMesh, baseMesh.uv3, newMesh, newMesh.uv3);
        Vector2[] uvs4 = AppendedUV(baseMesh, baseMesh.uv4, newMesh, newMesh.uv4);
        Vector2[] uvs5 = AppendedUV(baseMesh, baseMesh.uv5, newMesh, newMesh.uv5);
        Vector2[] uvs6 = AppendedUV(baseMesh, baseMesh.uv6, newMesh, newMesh.uv6);
        Vector2[] uvs7 = AppendedUV(baseMesh, baseMesh.uv7, newMesh, newMesh.uv7);
        Vector2[] uvs8 = AppendedUV(baseMesh, baseMesh.uv8, newMesh, newMesh.uv8);
        vertices.AddRange(newMesh.vertices);

        // Vertices are assigned before colors and UVs because Unity requires those arrays to match
        // the current vertex count. The triangles are set last because their indices must point at
        // vertices that already exist.
        baseMesh.vertices = vertices.ToArray();

        for (int i = 0; i < newMesh.triangles.Length; i++)
        {
            int index = vertexIndex + newMesh.triangles[i];
            indices.Add(index);
        }

        Color[] newColors = newMesh.colors;
        if (newColors.Length == 0)
        {
            newColors = new Color[newMesh.vertices.Length];
        }
        // Base colors come first and new colors second, matching the vertex order built by
        // AddRange above.
        baseMesh.colors = UnionArray(colors, newColors);
        baseMesh.uv = uvs1;
        baseMesh.uv2 = uvs2;
        baseMesh.uv3 = uvs3;
        baseMesh.uv4 = uvs4;
        baseMesh.uv5 = uvs5;
        baseMesh.uv6 = uvs6;
        baseMesh.uv7 = uvs7;
        baseMesh.uv8 = uvs8;
        baseMesh.SetTriangles(indices, subMeshIndex);
    }

    /// <summary>
    /// An empty UV channel on either mesh is filled with zero vectors sized to that mesh's vertex
    /// count. The result therefore always has base plus new vertex count entries.
    /// </summary>
    private static Vector2[] AppendedUV(Mesh basMesh, Vector2[] baseUv, Mesh newMesh, Vector2[] newUv)
    {
        if (baseUv.Length == 0)
        {
            baseUv = new Vector2[basMesh.vertices.Length];
        }
        if (newUv.Length == 0)
        {
            newUv = new Vector2[newMesh.vertices.Length];
        }
        return UnionArray(baseUv, newUv);
    }

    #endregion

    #region VisualElement Extensions

    public static List<VisualElement> ChildrenRecursive(this VisualElement visualElement)
    {
        // The list doubles as a breadth-first queue: children appended during the loop are visited
        // later because list.Count is re-read on every pass. The result is ordered level by level
        // and never includes the root.
        List<VisualElement> list = visualElement.Children().ToList();
        for (int i = 0; i < list.Count; i++)
        {
            list.AddRange(list[i].Children());
        }
        return list;
    }

    public static VisualElement GetChildFromName(this VisualElement parent, string childName, VisualElement defaultValue = null)
    {
        // A search by name returns the first match in breadth-first order, so a shallow element
        // wins over a deeper one with the same name. Names are compared exactly, without Simplify.
        foreach (VisualElement child in parent.ChildrenRecursive())
        {
            if (child.name == childName)
            {
                return child;
            }
        }
        return defaultValue;
    }
    #endregion

    #region Transform Extensions
    public static void Lerp(this Transform source, Transform a, Transform b, float t)
    {
        source.position = Vector3.Lerp(a.position, b.position, t);
        source.localScale = Vector3.Lerp(a.localScale, b.localScale, t);
        // Quaternion.Lerp normalizes its result, so t in [0, 1] gives a valid rotation. t is
        // clamped by all three Lerp calls.
        source.rotation = Quaternion.Lerp(a.rotation, b.rotation, t);
    }
    #endregion

    #region LayerMask

    /// <summary>
    /// Returns a list containing the names of all layers inside a layermask
    /// </summary>
    /// <param name="layerMask"></param>
    /// <returns></returns>
    public static List<string> LayerNames(this LayerMask layerMask)
    {
        List<string> layers = new List<string>();
        for (int i = 0; i < 32; i++)
        {
            // Bit i is set exactly when OR-ing it in leaves the mask unchanged. Example: mask 5
            // (bits 0 and 2) yields the names of layers 0 and 2. LayerToName returns an empty
            // string for unnamed layers, so the list can hold empty entries.
            if (layerMask == (layerMask | (1 << i)))
            {
                layers.Add(LayerMask.LayerToName(i));
            }
        }
        return layers;
    }
    #endregion

    #region ASR
    public static void SetRatio(this UnityEngine.UI.AspectRatioFitter aspectRatioFitter, Sprite sprite)
    {
        // A sprite with zero height gives an infinite or NaN ratio.
        aspectRatioFitter.aspectRatio = sprite.rect.size.x / sprite.rect.size.y;
    }
    #endregion

    #region Collection
    public static bool ContainsKey<Tkey, Tvalue>(this IEnumerable<KeyValuePair<Tkey, Tvalue>> collection, Tkey key, out Tvalue value)
    {
        foreach (var pair in collection)
        {
            // Matching uses Equals on the stored key, so a null key in the collection throws. The
            // first match in enumeration order is returned.
            if (pair.Key.Equals(key))
            {
                value = pair.Value;
                return true;
            }
        }

        value = default;
        return false;
    }
    public static bool ContainsValue<Tkey, Tvalue>(this IEnumerable<KeyValuePair<Tkey, Tvalue>> collection, Tvalue value, out Tkey key)
    {
        foreach (var pair in collection)
        {
            if (pair.Value.Equals(value))
            {
                key = pair.Key;
                return true;
            }
        }

        key = default;
        return false;
    }
    #endregion

    #region Named and copyable lists

    /// <summary>
    /// Finds the first item whose Name matches, ignoring case and spaces.
    /// </summary>
    public static bool ContainsName<T>(this IEnumerable<T> list, string name, out T outValue) where T : INamed
    {
        foreach (T elem in list)
        {
            if (elem != null && elem.Name != null && elem.Name.Simplify() == name.Simplify())
            {
                outValue = elem;
                return true;
            }
        }
        outValue = default;
        return false;
    }

    /// <summary>
    /// A new list holding a Copy of each item.
    /// </summary>
    public static List<T> Copy<T>(this List<T> list) where T : ICopyable<T>
    {
        return list.Select(item => item.Copy).ToList();
    }

    #endregion
}
