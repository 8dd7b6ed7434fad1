/*
 * Holds a user's character record and resolves its CharacterDataModel by id. The model comes from
 * CacheManager when cached, or otherwise through a DataModelQueue request whose callback stores
 * the response.
 */
using UnityEngine;

public class UserCharacter 
{
	//User
	public string id;

	private CharacterDataModel _characterDM;
	public CharacterDataModel characterDM
	{
				get
				{
						return _characterDM;
				}
				set
				{		
						_characterDM = value;
				}
	}

	public void SetCharacterDM(string id)
	{
			//Set up a character datamodel.
			if(CacheManager.characterDM.ContainsKey(id))
			{
					_characterDM = CacheManager.characterDM[id];
			}
			else
			{
					DataModelQueue.GetSingleOld<CharacterDataModel>(id, delegate (CharacterDataModel response)
					{
							// Checked because the id may have been cached since the request was
							// made, and Dictionary.Add throws on a duplicate key.
							if(!CacheManager.characterDM.ContainsKey(response.id))
							{
									CacheManager.characterDM.Add(response.id, response);
							}
							_characterDM = response;
							return;
					});
			}
	}

	//User
	public int power;
	public int level;
	public long updateAt;
	public long createAt;
	public int currentValue;
	public string userId;
}
