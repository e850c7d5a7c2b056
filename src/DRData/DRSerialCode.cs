/*
 * Value type that bundles a serial code's store link, URL scheme, package name, display texts and
 * font size with its expiry time.
 */
using System;

namespace DRData
{
    public struct DRSerialCode
    {
        public string StoreUrl;
        public string UrlScheme;
        public string PackageName;
        public string Title;
        public string Content;
        public string Code;
        public DateTime ExpiredAt;
        public int FontSize;

        public DRSerialCode (string storeUrl, string urlScheme, string packageName, string title, string content, string code, DateTime expiredAt, int fontSize)
        {
            StoreUrl = storeUrl;
            UrlScheme = urlScheme;
            PackageName = packageName;
            Title = title;
            Content = content;
            Code = code;
            ExpiredAt = expiredAt;
            FontSize = fontSize;
        }

        public bool IsActive (DateTime checkTime)
        {
            // Strict comparison: a code checked exactly at ExpiredAt is already inactive.
            return (checkTime < ExpiredAt);
        }
    }
}
