/*
 * Registers every IAPItems value as a consumable product under its enum name, then starts
 * purchasing with this class as the store listener.
 */
using UnityEngine.Purchasing;

public class IAPManager : BaseManager, IStoreListener
{
	private IStoreController storeController;

	public override void Init()
	{
		ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

		foreach (IAPItems item in System.Enum.GetValues(typeof(IAPItems)))
		{
			builder.AddProduct(item.ToString(), ProductType.Consumable);
		}

		UnityPurchasing.Initialize(this, builder);

		// Set before the store answers; IsInit reports whether a controller has actually arrived,
		// and a failed start leaves it null.
		Initialized = true;
	}

	public bool IsInit()
	{
		return storeController != null;
	}

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		storeController = controller;
	}

	public void OnInitializeFailed(InitializationFailureReason error)
	{
		storeController = null;
	}
}
