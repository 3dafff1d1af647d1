namespace JudgeSpace
{
    /// <summary>
    /// What the player may do on the own turn: kongs (iGangHandCardNum 1 for a pong turned into a
    /// kong), a self-drawn win with its fans, and the discards that leave the hand ready with their
    /// waits (ADD_CARD_COUNT a discard, -1 unused). Tiles are 0-33 indices.
    /// </summary>
    public struct SpecialCardsHuReq
    {
        public const int MAX_TING = 14;
        public const int MAX_WAIT = 13;

        public sbyte cIfHu;
        public int iGangNum;
        public int[] iGangCardNum;
        public int[] iGangHandCardNum;
        public int iPengGang;
        public int iChiNum;
        public int[] iChiCardNum;
        public int iPengCardNum;
        public int iTingNum;
        public int[] iTingCardNum;
        public int[] iTingHuCardNum;
        public sbyte[] cFanResult;

        public SpecialCardsHuReq(int dummy)
        {
            iGangCardNum = new int[4];
            iGangHandCardNum = new int[4];
            iChiCardNum = new int[6];
            iTingCardNum = new int[MAX_TING];
            iTingHuCardNum = new int[MAX_TING * MAX_WAIT];
            cFanResult = new sbyte[JudgeCard.FAN_COUNT];
            Clear();
        }

        public void Clear()
        {
            if (cFanResult == null) this = new SpecialCardsHuReq(0);
            cIfHu = 0; iGangNum = 0; iPengGang = 0; iChiNum = 0; iPengCardNum = -1; iTingNum = 0;
            System.Array.Fill(iGangCardNum, -1);
            System.Array.Clear(iGangHandCardNum);
            System.Array.Fill(iChiCardNum, -1);
            System.Array.Fill(iTingCardNum, -1);
            System.Array.Fill(iTingHuCardNum, -1);
            System.Array.Clear(cFanResult);
        }
    }
}
