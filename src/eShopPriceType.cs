/// <summary>
/// Shop price kinds by ShopTableData.priceType; the values are those of ShopBuyType (DOLLAR is PAY,
/// a real-money price).
/// </summary>
public enum eShopPriceType
{
	DOLLAR = 3,
}
