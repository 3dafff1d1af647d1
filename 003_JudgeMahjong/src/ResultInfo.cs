/*
 * Settlement data for one player: name, score, an accumulating score increment with a backup
 * field, and the client-side seat index.
 */
using UnityEngine;

/// <summary>
/// 结算数据
/// </summary>
public struct ResultInfo
{
    public string name;
    /// <summary>
    /// 一段时间内递增的积分数
    /// </summary>
    public int iPointAdded;
    public int iPointAddedBak;

    public int iPoint;
    /// <summary>
    /// 客户端的索引，客户端位置索引与服务器位置索引相异，因为我们在客户端空出了位置给电脑player
    /// </summary>
    public int indexInClient;

    /// <summary>
    /// Resets every field to an empty string or zero.
    /// </summary>
    public void Clear()
    {
        name = "";
        iPoint = 0;
        indexInClient = 0;
        iPointAdded = 0;
        iPointAddedBak = 0;
    }
}
