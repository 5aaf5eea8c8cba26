/*
 * Turns request URLs into cache keys by cutting each one at its last "&gt" sequence. It also holds
 * a private parser that splits a URL into its base part and its query parameters.
 */
using System;
using System.Collections.Specialized;
using System.Text.RegularExpressions;

public class CacheKeyFilterHelper
{
	public CacheKeyFilterHelper()
	{
	}

    /// <summary>
    /// Scans backward from the end, so the last "&amp;gt" wins; index 0 is never tested, and a URL
    /// with no match comes back unchanged. Example: "h/m?lg=zh&amp;gt=abc&amp;ts=1" becomes
    /// "h/m?lg=zh".
    /// </summary>
    public static string CacheKeyFilter(string uri)
    {
        int gtIndex = -1;
        for (int index = uri.Length - 1; index > 0; index--)
        {
            if (index + 2 < uri.Length && uri[index] == '&' && uri[index + 1] == 'g' && uri[index + 2] == 't')
            {
                gtIndex = index;
                break;
            }
        }

        if (gtIndex == -1)
        {
            return uri;
        }

        string result = uri.Substring(0, gtIndex);

        return result;
    }

    /// <summary>
    /// Returns false with an empty collection for empty input, for no "?", or for a trailing "?".
    /// Parameter names are lowercased, and repeated names share one key.
    /// </summary>
    private static bool ParseUrl(string url, out string baseUrl, out NameValueCollection nvc)
    {
        baseUrl = null;
        nvc = null;

        if (url == null)
            return false;

        nvc = new NameValueCollection();
        baseUrl = string.Empty;

        if (url == string.Empty)
            return false;

        int questionMarkIndex = url.IndexOf('?');

        if (questionMarkIndex == -1)
        {
            baseUrl = url;
            return false;
        }
        baseUrl = url.Substring(0, questionMarkIndex);

        if (questionMarkIndex == url.Length - 1)
            return false;

        string ps = url.Substring(questionMarkIndex + 1);

        // 开始分析参数对   
        Regex re = new Regex(@"(^|&)?(\w+)=([^&]+)(&|$)?");
        MatchCollection mc = re.Matches(ps);

        foreach (Match m in mc)
        {
            nvc.Add(m.Result("$2").ToLower(), m.Result("$3"));
        }

        return true;
    }
}
