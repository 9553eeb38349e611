/// <summary>
/// Transaction kinds: money packs are 0, the three other purchases use negative values.
/// </summary>
public enum E_IAP_TRANSACTION_TYPE
{
	E_TRANSACTION_TYPE_MONEYPACK				= 0,
	E_TRANSACTION_TYPE_ADS_FREE					=	-101,
	E_TRANSACTION_TYPE_XP_MULTIPIER				=	-102,
	E_TRANSACTION_TYPE_COIN_MULTIPIER			=	-103,
	
}
