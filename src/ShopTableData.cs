/// <summary>
/// A shop product (Tables/ShopTableData; uid = row): productType 0 cash or 1 gold, priceType 3
/// dollars or 0 cash (ShopBuyType).
/// </summary>
public class ShopTableData
{
	public int uid;
	public int index;
	public int productType;
	public int priceType;
	public int productAmount;
	public float price;
	public int active;
	public string spriteName;
	public string googlePlayProduct;
	public string iphoneProduct;
}
