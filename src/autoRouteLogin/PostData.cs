/*
 * Three enums select request and response forms: post data as a string, bytes or a file path;
 * cookies as a string or a collection; results as a string or bytes.
 */
using System;

namespace autoRouteLogin
{
    public enum PostDataType
    {
        /// <summary>
        /// 字符串类型，此时PostData只支持string类型，不能用于Post文件
        /// </summary>
        String,
        /// <summary>
        /// Byte[],此时只能提交Byte[],不能用于提交文本
        /// </summary>
        Byte,
        /// <summary>
        /// 表示提交的是文件，此时PostData仅接受Byte[]类型
        /// </summary>
        FilePath
    }
    public enum ResultCookieType
    {
        String,
        CookieCollection
    }
    public enum ResultType
    {
        String,
        Byte,
    }
}
