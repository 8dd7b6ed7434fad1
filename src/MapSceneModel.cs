/// <summary>
/// What a run hands to the map scene through LoadingManager.persistentStore["MapSceneModel"]: the UI
/// screen to open (UISceneId: MountShop, PetShop, PetShopNoBuy, UnlockedItem, Inbox, InboxProgression,
/// FriendInvite, NoFurtherLevels; empty for none), the mission to unlock, the mission to select and the
/// mission just played.
/// </summary>
public class MapSceneModel
{
	public string UISceneId = string.Empty;
	public string UnlockMissionId;
	public string LevelAutoStartId;
	public string LastMissionId;
}
