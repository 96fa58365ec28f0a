// Stand-in for the Game of Whales SDK (GameOfWhales): each call writes one console line
using UnityEngine;

public class GameOfWhales
{
	public static GameOfWhales Instance { get; } = new GameOfWhales();

	public static string GetCurrentStore() { return "GooglePlay"; }

	public static void Init(string store) { Debug.Log("GameOfWhales: Init " + store); }

	public void InAppPurchased(string sku, float price, string currency, string transactionID, string receipt)
	{
		Debug.Log("GameOfWhales: InAppPurchased " + sku + " " + price + " " + currency + " " + transactionID);
	}
}
