/// <summary>
/// One tool item of the shop's configuration.
/// </summary>
public class MarketItem
{
    public int id;
    public string name = "";
    public int price;
    public int pricetype;
    public string usage = "";
    public string describe = "";
    public int level_limit;
    public string game_limit = "";
}
