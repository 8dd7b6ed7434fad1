/*
 * Fills one ranking row with an avatar, name, score and rank, skipping any view reference that is
 * left unset.
 */
using UnityEngine;
using System.Text;

public class FacebookLeaderboardEntryDisplay : MonoBehaviour 
{
	[SerializeField]
	private tk2dTextMesh nametk2dTextMesh;
	[SerializeField]
	private TextMesh nameTextMesh;
	[SerializeField]
	private tk2dTextMesh scoreTextMesh;
	[SerializeField]
	private tk2dTextMesh rankTextMesh;
	[SerializeField]
	private ImageLoaderUIController imageController;


	public void ChangeLeaderboardEntryDisplay(string avatarUrl, string name, string displayScore, string displayRank)
	{
		if(imageController != null)
		{
			imageController.SetImage(avatarUrl);
		}
		
		// True when the name has any non-ASCII character, because only then does its UTF-8 byte
		// count exceed its char count. For example, "Bob" has 3 bytes and 3 chars, so it gives
		// false.
		bool containsKatakanaHiraganaOrKanji = Encoding.UTF8.GetByteCount(name) != name.Length;
		
		if( !containsKatakanaHiraganaOrKanji )
		{
			if(nametk2dTextMesh != null)
			{
				nametk2dTextMesh.text = name;
				
				nametk2dTextMesh.Commit();
			}
			
			if(nameTextMesh != null)
			{
				nameTextMesh.gameObject.SetActive(false);
			}
		}
		else
		{
			// Such names blank the tk2d mesh and go to the Unity TextMesh instead, which the other
			// branch hides.
			if(nametk2dTextMesh != null)
			{
				nametk2dTextMesh.text = string.Empty;
				
				nametk2dTextMesh.Commit();
			}
			
			if(nameTextMesh != null)
			{
				nameTextMesh.gameObject.SetActive(true);
				nameTextMesh.text = name;
			}
		}
		
		if(scoreTextMesh != null)
		{
			scoreTextMesh.text = displayScore;
			
			scoreTextMesh.Commit();
		}
		
		if(rankTextMesh != null)
		{
			rankTextMesh.text = displayRank;
			
			rankTextMesh.Commit();
		}
	}
}
