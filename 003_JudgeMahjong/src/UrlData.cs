/*
 * Fetches a URL through ResourceManager.RequestForm and parses the text reply into rows of
 * key/value maps. Callers poll IsReady, then read IsError and GetErrorInfo, or GetLines and
 * GetValue. A reply starting with 'E' is an error whose message begins at its third character.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;

public class UrlData
{
    bool isReady = false;
    bool isError = false;
    string errorInfo = string.Empty;
    IResource res = null;
    List<Dictionary<string, string>> dataList = new List<Dictionary<string, string>> ();
    public void Request (string url, bool bImportant)
    {
        res = ResourceManager.Instance().RequestForm(url, null, new OnLoadDone(CallBackFunc));
    }

    public bool CallBackFunc(IResource res, Parameter param)
    {
        _Parse(System.Text.Encoding.UTF8.GetString(res.bytes));
        isReady = true;
        return true;
    }
    public bool IsReady ()
    {
        return isReady;
    }
    public bool IsError ()
    {
        return isError;
    }
    public string GetErrorInfo ()
    {
        if (!isReady) {
            return "WWW is not ready!";
        }
        // After the reply, a transport error from the WWW takes precedence over a parsed 'E'
        // message.
        if (res.www.error != null) {
            return res.www.error;
        } else {
            return errorInfo;
        }
    }
    public int GetLines ()
    {
        return dataList.Count;
    }
    public string GetValue (int line, string name)
    {
        // Out-of-range rows and missing keys both give an empty string.
        if (line < 0 || line >= dataList.Count) {
            return string.Empty;
        }
        if (!dataList [line].ContainsKey (name)) {
            return string.Empty;
        }
        return dataList [line] [name];
    }
    void _Parse (string data)
    {
        // test for error
        if (data.Length > 0 && data [0] == 'E') {
            isError = true;
            errorInfo = data.Substring (2);
            return;
        }
        StringReader rd = new StringReader (data);
        string line;
        while ((line = rd.ReadLine ()) != null) {
            _ParseLine (line);
        }
    }
    void _ParseLine (string line)
    {
        // A row is the text after the first '|', split on '&' into pairs: "7|a=1&b=2" gives {a: 1,
        // b: 2}. Lines without '|' add no row.
        int nPos = line.IndexOf ('|');
        if (nPos == -1) {
            return;
        }
        string content = line.Substring (nPos + 1);//jump "|"
        
        string[] values = content.Split ('&');
        if (values.Length == 0) {
            return;
        }
        Dictionary<string, string> map = new Dictionary<string, string>();
        foreach (string keyValue in values) {
            string[] keyValuePair = keyValue.Split ('=');
            // Pieces without exactly one '=' are dropped, and a key repeated within one line makes
            // Dictionary.Add throw.
            if (keyValuePair.Length == 2) {
                map.Add (keyValuePair [0], keyValuePair [1]);
            }
        }
        dataList.Add (map);
    }
}
