namespace JudgeSpace
{
    /// <summary>
    /// Whether a hand is ready: for a hand of 3n+1 tiles its waits in the first row; for 3n+2 tiles
    /// a row of waits for each discard that leaves it ready. -1 marks an unused slot.
    /// </summary>
    public struct ResultTingInfo
    {
        public int iTingNum;
        public int[] iTingCardNum;
        public int[] iTingHuCardNum;

        public ResultTingInfo(int dummy)
        {
            iTingNum = 0;
            iTingCardNum = new int[SpecialCardsHuReq.MAX_TING];
            iTingHuCardNum = new int[SpecialCardsHuReq.MAX_TING * SpecialCardsHuReq.MAX_WAIT];
            System.Array.Fill(iTingCardNum, -1);
            System.Array.Fill(iTingHuCardNum, -1);
        }
    }
}
