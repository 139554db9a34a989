/*
 * Builds and parses URL query strings with NameValueCollection as the key-value store. Plus signs
 * and percent escapes are decoded on the way in, and keys and values are percent-escaped on the
 * way out.
 */
using System;
using System.Text;
using System.Collections.Specialized;

namespace cdscommon
{
    public abstract class cdsUrl
    {
        public static string BuildUrl(string url, NameValueCollection queryParams)
        {
            if (queryParams.Count == 0) return url;

            NameValueCollection queries = new NameValueCollection();

            UriBuilder ub = new UriBuilder(url);
            if (ub.Query.StartsWith("?"))
            {
                string[] query = ub.Query.Substring(1).Split('&');
                foreach (string exParam in query)
                {
                    string[] p = exParam.Split('=');
                    if (p.Length == 2)
                    {
                        queries[Uri.UnescapeDataString(p[0].Replace('+', ' '))] = Uri.UnescapeDataString(p[1].Replace('+', ' '));
                    }
                }
            }
            
            foreach (string key in queryParams.Keys)
            {
                queries[key] = queryParams[key];
            }

            StringBuilder sb = new StringBuilder();
            foreach (string key in queries.Keys)
            {
                if (sb.Length != 0) sb.Append('&');
                sb.AppendFormat("{0}={1}", Uri.EscapeDataString(key), Uri.EscapeDataString(queries[key]));
            }

            ub.Query = sb.ToString();
            return ub.ToString();
        }

        public static void ParseQueryParams(string query, NameValueCollection paramDict)
        {

            // Expects the query without a leading '?', which would otherwise stay in the first
            // key. Each pair splits at its first '=', so "a=b=c" gives a = "b=c". A pair without
            // '=' maps to an empty value, and later duplicates overwrite earlier ones.
            string[] pairs = query.Split('&');
            foreach (string pair in pairs)
            {
                try
                {
                    int index = pair.IndexOf('=');
                    if (index == -1)
                    {
                        paramDict[Uri.UnescapeDataString(pair.Replace('+', ' '))] =  "";
                    }
                    else
                    {
                        paramDict[Uri.UnescapeDataString(pair.Substring(0, index).Replace('+', ' '))] = Uri.UnescapeDataString(pair.Substring(index + 1).Replace('+', ' '));
                    }
                }
                catch (Exception ex)
                {
                    if (ex is System.Threading.ThreadAbortException) throw;
                }
            }
        }
    }
}
