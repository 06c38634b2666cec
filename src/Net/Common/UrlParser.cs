/*
 * Splits a URL into the text before its query and a dictionary of unescaped query parameters. The
 * return value reports whether parsing ran to the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SyriNor.Net.Common
{
    class UrlParser
    {
        /// <summary>
        /// Null or empty input returns false with an empty base and an empty dictionary; if an
        /// exception is thrown, false is returned and baseUrl may already hold the first piece.
        /// </summary>
        public static bool Parse(string url, out string baseUrl, out Dictionary<string, string> paramDic)
        {
            baseUrl = "";
            paramDic = new Dictionary<string, string>();

            if (!string.IsNullOrEmpty(url))
            {
                url = url.Trim();
                try
                {
                    // Both '?' and '&' act as separators and empty pieces are dropped, so
                    // "a/b?x=1&&y" gives a/b, x=1 and y.
                    var array = url.Split(new char[] { '?', '&' }, StringSplitOptions.RemoveEmptyEntries);
                    if (array.Length == 1)
                    {
                        // A single piece keeps the whole trimmed URL, so "a?" becomes baseUrl "a?"
                        // with no parameters.
                        baseUrl = url;
                    }
                    else
                    {
                        baseUrl = array[0];
                        var pairs = array.Skip(1).Select(s =>
                        {
                            // Only the first '=' splits, so "k=a=b" maps k to "a=b"; a piece with
                            // no '=' becomes a key with an empty value.
                            int indexOfEqualSign = s.IndexOf('=');
                            if (indexOfEqualSign < 0)
                            {
                                return new KeyValuePair<string, string>(Uri.UnescapeDataString(s), "");
                            }
                            return new KeyValuePair<string, string>(
                                Uri.UnescapeDataString(s.Substring(0, indexOfEqualSign)),
                                Uri.UnescapeDataString(s.Substring(indexOfEqualSign + 1)));
                        }).ToList();

                        paramDic = new Dictionary<string, string>();

                        foreach (var pair in pairs)
                        {
                            // Indexer assignment lets a repeated key keep its last value instead
                            // of throwing.
                            paramDic[pair.Key] = pair.Value;
                        }
                    }

                    return true;
                }
                catch (Exception)
                {
                }
            }

            return false;
        }
    }
}
