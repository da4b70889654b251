/*
 * Small extension helpers for rounding to int and for clamping values into ranges.
 */
using System;

namespace System.Windows.Forms
{
    public static class UIMath
    {
        /// <summary>
        /// Adds 0.5 and then truncates toward zero: 2.5 gives 3 and 2.4 gives 2, but -2.7 gives -2
        /// because -2.2 truncates upward.
        /// </summary>
        public static int RoundEx(this double value)
        {
            return (int)(value + 0.5);
        }

        public static int RoundEx(this float value)
        {
            return (int)(value + 0.5f);
        }

        /// <summary>
        /// Both bounds are inclusive, so 5.InRange(1, 5) is true.
        /// </summary>
        public static bool InRange(this int v, int min, int max)
        {
            return v < min ? false : (v > max ? false : true);
        }

        public static T CheckLowerLimit<T>(this T obj, T lowerLimit) where T : IComparable
        {
            if (obj.CompareTo(lowerLimit) < 0)
            {
                return lowerLimit;
            }
            else
            {
                return obj;
            }
        }

        public static T CheckUpperLimit<T>(this T obj, T upperLimit) where T : IComparable
        {
            if (obj.CompareTo(upperLimit) > 0)
            {
                return upperLimit;
            }
            else
            {
                return obj;
            }
        }

        /// <summary>
        /// The bounds may come in either order: CheckRange(15, 10, 5) clamps into 5..10 and returns
        /// 10. Equal bounds return that bound whatever obj is.
        /// </summary>
        public static T CheckRange<T>(this T obj, T lowerLimit, T upperLimit) where T : IComparable
        {
            if (lowerLimit.CompareTo(upperLimit) < 0)
            {
                return CheckUpperLimit(CheckLowerLimit(obj, lowerLimit), upperLimit);
            }
            else if (lowerLimit.CompareTo(upperLimit) > 0)
            {
                return CheckUpperLimit(CheckLowerLimit(obj, upperLimit), lowerLimit);
            }
            else
            {
                return lowerLimit;
            }
        }
    }
}
