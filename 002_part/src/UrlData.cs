/*
 * Fetches a URL through ResourceManager.RequestForm and turns the text reply into rows of
 * key/value pairs. CallBackFunc runs when the request finishes, parses the reply and sets isReady;
 * callers poll IsReady, then use IsError, GetLines and GetValue. A reply whose first character is
 * 'E' is an error whose message starts after the second character. Otherwise each line containing
 * a '|' becomes one row.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class UrlData
{
    IResource res = null;
    private bool isReady = false;
    private bool isError = false;
    private string errorInfo = "";
    private List<Dictionary<string, string>> dataList = new List<Dictionary<string, string>>();

    public void Request(string url, bool bImportant)
    {
        // The returned resource is kept so GetErrorInfo can read its www error later.
        res = ResourceManager.Instance().RequestForm(url, null, new OnLoadDone(CallBackFunc), 0);
    }


    public bool CallBackFunc(IResource res, Parameter param)
    {
        // An empty or missing reply is marked as an error; the object still becomes ready.
        if (res.bytes != null && res.bytes.Length > 0)
        {
            _Parse(System.Text.Encoding.UTF8.GetString(res.bytes));
        }
        else
        {
            isError = true;
        }
        isReady = true;
        return true;
    }

    //============================================
    //  检查是否可用
    //============================================

    public bool IsReady()
    {
        return isReady;
    }
    //============================================
    //  检查是否出错
    //============================================

    public bool IsError()
    {
        return isError;
    }
    //============================================
    //  获取错误信息
    //============================================

    public string GetErrorInfo()
    {
        // Before the callback runs, the fixed not-ready text is returned. After it, a transport
        // error from res.www takes precedence over a message parsed from an 'E' reply.
        if (!isReady)
        {
            return "WWW is not ready!";
        }
        else if (res.www.error != null)
        {
            return res.www.error;
        }

        return errorInfo;
    }
    //============================================
    //  获取行数
    //============================================

    public int GetLines()
    {
        return dataList.Count;
    }
    //============================================
    //  获取某行/列的数据
    //============================================

    public string GetValue(int line, string name)
    {
        // An out-of-range line or an absent key gives an empty string rather than throwing.
        if (line < 0 || line >= dataList.Count)
        {
            return "";
        }

        if (!dataList[line].ContainsKey(name)) return "";
        Dictionary<string, string> d = dataList[line];
        return d[name];
    }

    private void _Parse(string data)
    {

        // The caller has already checked for a non-empty reply, so data[0] exists. Example:
        // "E:bad" sets errorInfo to "bad".
        if (data[0] == 'E')
        {
            isError = true;
            errorInfo = data.Substring(2);
        }
        else
        {
            System.IO.StringReader sr = new System.IO.StringReader(data);
            string line = null;

            while ((line = sr.ReadLine()) != null)
            {
                _ParseLine(line);
            }
        }



    }
    private void _ParseLine(string line)
    {

        //跳过前面的序列号
        int index = line.IndexOf('|');
        if (index == -1)
        {
            return;
        }
        else
        {
            // Example: "12|id=5&name=abc" gives {id: 5, name: abc}. Pieces without exactly one '='
            // are dropped, so "a=b=c" is skipped. A line with nothing after '|' still adds an
            // empty row, and a repeated key makes Dictionary.Add throw.
            string sub_line = line.Substring(index + 1);
            string[] arr = sub_line.Split(new Char[] { '&' });
            if (arr.Length == 0)
            {
                return;
            }
            Dictionary<string, string> dic = new Dictionary<string, string>();
            foreach (string s in arr)
            {
                string[] frag = s.Split(new Char[] { '=' });
                if (frag.Length == 2)
                {
                    dic.Add(frag[0], frag[1]);
                }
            }
            dataList.Add(dic);
        }
    }
}
