/*
 * Publishes itself as the static instance in Start. It holds store controller and extension fields
 * and exposes Init, Buy and Restore entry points.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class IAPManager : MonoBehaviour
{
	public static IAPManager instance;

	public bool initialized;

	private IStoreController controller;

	private IExtensionProvider extensions;

	private void Start()
	{
		instance = this;
	}

	public void Init()
	{
	}

	public void Buy(string _id)
	{
	}

	public void Restore()
	{
	}
}
