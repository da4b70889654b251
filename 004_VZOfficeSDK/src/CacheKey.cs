/*
 * Identifies a cached image by index, optional sub-index and image format; Equals and GetHashCode
 * both compare the ToString text, so keys with equal fields match.
 */
using System;

namespace VZOfficeSDK
{
    /// <summary>
    /// 这里只有一个索引，因为文件中可能包含多个表，不同的对象会分页，很多对象可能有不同页，这里意义是为了防止文件名重复，而文件名中不仅只有该缓存key 的索引
    /// </summary>
    public class CacheKey
    {
        public int Index { get; private set; }
        /// <summary>
        /// -1 marks no sub-index; only the three-argument constructor sets it.
        /// </summary>
        public int SubIndex { get; private set; } = -1;

        public VZSaveImageFormat Format { get; private set; }
        public CacheKey(int index, VZSaveImageFormat format)
        {
            Index = index;
            Format = format;
        }

        public CacheKey(int index,int subIndex, VZSaveImageFormat format):this(index,format)
        {
            SubIndex = subIndex;
        }


        public override bool Equals(object obj)
        {
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }
            return this.ToString().Equals(obj.ToString());
        }

        public override int GetHashCode()
        {

            return ToString().GetHashCode();
        }
        public override string ToString()
        {
            // Example: index 3 and sub-index 1 give Index_3SubIndex_1_VZSaveImageFormat_ followed
            // by the format name; a negative SubIndex drops that part.
            if (SubIndex >= 0)
            {
                return $"Index_{Index}SubIndex_{SubIndex}_VZSaveImageFormat_{Format}";
            }
            return $"Index_{Index}_VZSaveImageFormat_{Format}";
        }
    }
}
