namespace JudgeSpace
{
    /// <summary>
    /// What a player may do with another seat's discard: chows (chiCard holds the two hand tiles of
    /// each option, left, middle and right, -1 unused), pong, kong and a win with its fans. Tiles are
    /// 0-33 indices.
    /// </summary>
    public struct OtherSpecialReq
    {
        public int bCanHu;
        public int iChiNum;
        public int iPengNum;
        public int iGangNum;
        public int iTotalNum;
        public int iPengCard;
        public int iGangCard;
        public int[] chiCard;
        public sbyte[] cFanResult;

        public OtherSpecialReq(int dummy)
        {
            chiCard = new int[6];
            cFanResult = new sbyte[JudgeCard.FAN_COUNT];
            Clear();
        }

        public void Clear()
        {
            if (cFanResult == null) this = new OtherSpecialReq(0);
            bCanHu = 0; iChiNum = 0; iPengNum = 0; iGangNum = 0; iTotalNum = 0; iPengCard = -1; iGangCard = -1;
            System.Array.Fill(chiCard, -1);
            System.Array.Clear(cFanResult);
        }
    }
}
