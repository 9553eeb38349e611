/*
 * Wraps a product identifier with the count and transaction type that the matching
 * CommonData.kAppStopItems entry holds, exposing all three read-only.
 */
using UnityEngine;

public class IAPEventArgs : System.EventArgs
{
	private int _miGnomero;
	private E_IAP_TRANSACTION_TYPE _miType;
	private string _msIdentifier = string.Empty;
	
	public IAPEventArgs( string _productIdentifier )
	{
		_msIdentifier = _productIdentifier ?? string.Empty;
		foreach( E_EXTRA_STORE_ITEMS_TYPE meItem in CommonData.kAppStopItems.Keys )
		{
			CommonData.AppStoreItemInfo mkItem = (CommonData.AppStoreItemInfo)CommonData.kAppStopItems[ meItem ];
			// The first matching entry wins; if none matches, the count stays 0 and the type stays
			// default(E_IAP_TRANSACTION_TYPE).
			if ( mkItem.msIdentifier == _productIdentifier )
			{
				_miGnomero = mkItem.iGnomeros;
				_miType = mkItem.meTransactionType;
				break;
			}
		}
	}
	
	public string msIdentifier
	{
		get { return _msIdentifier; }
	}
	
	public int miGnomero
	{
		get { return _miGnomero; }
	}
	
	public E_IAP_TRANSACTION_TYPE miIAPType
	{
		get { return _miType; }
	}
}
