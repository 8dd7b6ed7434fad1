// Stand-in for the Ixdalor SDK: BankInventory, a look-up in the bank's catalog.
namespace Ixdalor
{
	public class BankInventory
	{
		public delegate void getItemForId_onCompleteCallback(SimpleAPIStatus status, Error error, ItemData item);

		public static void getItemForId(string itemId, getItemForId_onCompleteCallback onComplete)
		{
			foreach (ItemData item in SocialService.Catalog())
			{
				if (item.itemId == itemId)
				{
					onComplete(SimpleAPIStatus.SimpleAPIStatusSuccess, null, item);
					return;
				}
			}
			onComplete(SimpleAPIStatus.SimpleAPIStatusError, SocialService.BadParams("no item " + itemId), null);
		}
	}
}
