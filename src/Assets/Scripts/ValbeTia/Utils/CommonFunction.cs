using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ValbeTia.Utils
{
    /// <summary>
    /// Small helpers that the slot framework shares: delayed calls on a MonoBehaviour, list and array helpers, and
    /// turning the server's reel data (bottom row first) into the client's order (top row first).
    /// </summary>
    public static partial class CommonFunction
    {
        public static Coroutine DelayCall(this MonoBehaviour mono, float delay, Action action)
        {
            return mono.StartCoroutine(DelayCallCoroutine(delay, action));
        }

        private static IEnumerator DelayCallCoroutine(float delay, Action action)
        {
            if (delay > 0)
            {
                yield return new WaitForSeconds(delay);
            }

            action?.Invoke();
        }

        public static bool IsListContainsItem<T>(this IEnumerable<T> list, T item)
        {
            if (list == null)
            {
                return false;
            }

            foreach (T element in list)
            {
                if (EqualityComparer<T>.Default.Equals(element, item))
                {
                    return true;
                }
            }

            return false;
        }

        public static int ListContainsCount<T>(this IEnumerable<T> list, T item)
        {
            int count = 0;
            foreach (T element in list)
            {
                if (EqualityComparer<T>.Default.Equals(element, item))
                {
                    count++;
                }
            }

            return count;
        }

        public static List<TTarget> ConvertList<TSource, TTarget>(this List<TSource> list)
        {
            return list.ConvertAll(item => (TTarget)Convert.ChangeType(item, typeof(TTarget)));
        }

        /// <summary>Shuffles the list in place (Fisher-Yates) and returns it.</summary>
        public static IList<T> Shuffle<T>(this IList<T> list, System.Random randomer = null)
        {
            for (int i = list.Count - 1; i > 0; i--)
            {
                int j = randomer != null ? randomer.Next(i + 1) : UnityEngine.Random.Range(0, i + 1);
                T temp = list[i];
                list[i] = list[j];
                list[j] = temp;
            }

            return list;
        }

        /// <summary>A random int in [min, max) that is none of the excluded ones.</summary>
        public static int RandomExclude(int min, int max, List<int> excluded)
        {
            List<int> candidates = new List<int>();
            for (int i = min; i < max; i++)
            {
                if (excluded == null || !excluded.Contains(i))
                {
                    candidates.Add(i);
                }
            }

            return candidates[UnityEngine.Random.Range(0, candidates.Count)];
        }

        /// <summary>The array in reverse order.</summary>
        public static T[] ReverseArrayDirection<T>(T[] array)
        {
            if (array == null)
            {
                return null;
            }

            T[] reversed = new T[array.Length];
            for (int i = 0; i < array.Length; i++)
            {
                reversed[i] = array[array.Length - 1 - i];
            }

            return reversed;
        }

        /// <summary>Each reel's row in reverse order (the reels keep theirs).</summary>
        public static T[][] ReverseArrayDirection<T>(T[][] array)
        {
            if (array == null)
            {
                return null;
            }

            T[][] reversed = new T[array.Length][];
            for (int i = 0; i < array.Length; i++)
            {
                reversed[i] = ReverseArrayDirection(array[i]);
            }

            return reversed;
        }

        /// <summary>Row indexes counted from the other end: index becomes maxIndex - index.</summary>
        public static int[] ReverseArrayIndex(int[] indexes, int maxIndex)
        {
            int[] reversed = new int[indexes.Length];
            for (int i = 0; i < indexes.Length; i++)
            {
                reversed[i] = maxIndex - indexes[i];
            }

            return reversed;
        }

        /// <summary>Reads "1,2,3" or "[1,2,3]" (quotes allowed) into numbers.</summary>
        public static long[] ReadStringArrayToLong(string value)
        {
            string[] items = value.Replace("[", "").Replace("]", "").Replace("\"", "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            long[] numbers = new long[items.Length];
            for (int i = 0; i < items.Length; i++)
            {
                numbers[i] = long.Parse(items[i].Trim());
            }

            return numbers;
        }

        /// <summary>Reads "1,2,3" or "[1,2,3]" (quotes allowed) into ints; an empty value gives none.</summary>
        public static int[] ReadStringArrayToInt(string value)
        {
            long[] numbers = ReadStringArrayToLong(value ?? string.Empty);
            int[] ints = new int[numbers.Length];
            for (int i = 0; i < numbers.Length; i++)
            {
                ints[i] = (int)numbers[i];
            }

            return ints;
        }
    }
}
