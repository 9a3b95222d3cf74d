/*
 * Keeps a persistent list of pairs of order serial number and receipt in local player data, stored
 * as JSON under the key "Order". Callers load the list with loadOrders, change it with addOrder or
 * deleteOrder, then call save to write it back.
 */
using System;
using System.Collections.Generic;

public sealed class OneOrder {
	public string orderSN;
	public string receipt;
}

public sealed class Orders {
	public List<OneOrder> allOrders;

	public Orders() {
		allOrders = new List<OneOrder>();
	}

	/// <summary>
	/// Linear scan comparing receipts with string.Equals; returns the first match or null.
	/// </summary>
	public OneOrder findOrder(string receipt) {
		for (int i=0; i<allOrders.Count; ++i) {
			if (allOrders[i].receipt.Equals(receipt)) {
				return allOrders[i];
			}
		}
		return null;
	}

	public void deleteOrder(string receipt) {
		OneOrder order = findOrder(receipt);
		if (order != null) {
			allOrders.Remove(order);
		}
	}

	/// <summary>
	/// Receipt is the key: if the receipt is already present, the call does nothing and the first
	/// orderSN stays.
	/// </summary>
	public void addOrder(string orderSN, string receipt) {
		OneOrder order = findOrder(receipt);
		if (order == null) {
			order = new OneOrder();
			order.orderSN = orderSN;
			order.receipt = receipt;
			allOrders.Add(order);
		}
	}

	/// <summary>
	/// Missing or unreadable data yields an empty Orders, so callers never get null.
	/// </summary>
	public static Orders loadOrders() {
		string jsonStr=LocalPlayerData.GetString("Order",string.Empty);
		Orders orders = LocalUtils.Utils.FromJson<Orders>(jsonStr);
		if (orders == null) {
			orders = new Orders();
		}
		return orders;
	}

	public static void save(Orders orders) {
		string json=LocalUtils.Utils.ToJson(orders);
		LocalPlayerData.SetString("Order", json);
		// The stored string is flushed to disk immediately, not only cached in memory.
		LocalPlayerData.SaveToDisk();
	}
}
