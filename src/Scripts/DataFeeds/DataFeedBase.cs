using System;
using System.Collections.Generic;
using System.Text;

// A feed's query: its parameters in key order, "key=value" joined by '&' (a key with several
// values repeats), values URL-escaped where asked; a signed query ends in
// "&sig=" + MD5 hex of the unescaped "key=value" pairs run together, then GetSecret().
public abstract class DataFeedBase
{
    protected string _xmlHost;

    public DataFeedBase(string xmlHost)
    {
        _xmlHost = xmlHost;
    }

    protected virtual string GetBaseURL()
    {
        return _xmlHost + "/";
    }

    protected virtual string GetSecret()
    {
        return "GDAPI_SECRET_PLACEHOLDER";
    }

    protected List<string> GetSingleURLElement(string value)
    {
        return new List<string> { value };
    }

    protected string FormatFeedURL(SortedDictionary<string, List<string>> parameters, bool sign)
    {
        return GetBaseURL() + FormatPostData(parameters, true, sign);
    }

    protected string FormatPostData(SortedDictionary<string, List<string>> parameters, bool escape, bool sign)
    {
        var pairs = new List<string>();
        var signed = new StringBuilder();
        foreach (var parameter in parameters)
        {
            foreach (var value in parameter.Value)
            {
                string text = value ?? string.Empty;
                pairs.Add(parameter.Key + "=" + (escape ? Uri.EscapeDataString(text) : text));
                signed.Append(parameter.Key).Append('=').Append(text);
            }
        }
        if (sign)
        {
            pairs.Add("sig=" + Crypto.GetMD5String(signed.ToString() + GetSecret()));
        }
        return string.Join("&", pairs);
    }
}
