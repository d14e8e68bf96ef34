/*
 * Extension methods on object turn loosely typed values, such as database fields where DBNull
 * marks a missing value, into DateTime, int or string. Each method checks for null and DBNull
 * before calling ToString, then works on the text form of the value.
 */
using System;

namespace fKanban.Utility.ObjectExtend
{
    /// <summary>
    /// 扩展方法 类
    /// </summary>
    public static class ObjectExtend
    {
        /// <summary>
        /// 转换为DateTime类型对象，如果其为null或DBnull或“”，则为DateTime.MinValue，如果转换失败，则为DateTime.MinValue，如果成功，则返回对应的DateTime类型
        /// </summary>
        /// <returns>DateTime</returns>
        public static DateTime ToDateTime(this object obj, DateTime defaultValue)
        {
            defaultValue = DateTime.MinValue;
            // The null and DBNull test must come first, because calling ToString on null would
            // throw.
            if (obj == null || obj is DBNull)
            {
                return defaultValue;
            }
            else if (string.IsNullOrEmpty(obj.ToString()))
            {
                return defaultValue;
            }
            else
            {
                return DateTime.TryParse(obj.ToString(), out defaultValue) ? defaultValue : defaultValue;
            }
        }


        /// <summary>
        /// 转换为int类型对象，如果其为null或DBnull或“”，则为defaultValue，如果转换失败，则为defaultValue，如果成功，则返回对应的int型数
        /// </summary>
        /// <returns>int</returns>
        public static int ToInt(this object obj, int defaultValue=0)
        {
            if (obj == null || obj is DBNull)
            {
                return defaultValue;
            }
            else if (string.IsNullOrEmpty(obj.ToString()))
            {
                return defaultValue;
            }
            else
            {
                int result;
                // Parsing uses the current culture and allows surrounding whitespace, so " 7 "
                // gives 7, while "4.2" or a whitespace-only string gives defaultValue.
                return int.TryParse(obj.ToString(), out result) ? result : defaultValue;
            }
        }

        /// <summary>
        /// 转换为string类型对象，如果其为null或DBnull或“0”，则为defaultValue
        /// </summary>
        /// <returns></returns>
        public static string Default(this object obj, string defaultValue="")
        {
            // Only the exact text "0" counts as empty, so the int 0 and "0" both give
            // defaultValue, but "00" or "0.0" are returned unchanged.
            if (obj == null || obj is DBNull || obj.ToString() == "0")
            {
                return defaultValue;
            }
            else
            {
                return obj.ToString();
            }
        }

    }
}
