// Stands in for the DataEye analytics SDK (DCAgent, DCVirtualCurrency): the calls do nothing.
public class DCAgent
{
	public static void onKillProcessOrExit()
	{
	}
}

public class DCVirtualCurrency
{
	public static void paymentSuccess(string orderId, string iapId, double currencyAmount, string currencyType, string paymentType)
	{
	}
}
