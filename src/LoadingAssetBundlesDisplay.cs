/*
 * After each scene load, collects the still-downloading asset bundles that the new scene needs and
 * shows a popup with a smoothed percentage until they finish. OnLevelWasLoaded fills
 * waitAssetBundles from the manager's pending list. Update drops each id once the manager no
 * longer lists it, recomputes progress from the remaining count, and hides the popup when nothing
 * is left to wait for.
 */
using UnityEngine;
using System.Collections.Generic;

public class LoadingAssetBundlesDisplay : MonoBehaviour 
{
	#region components
		[SerializeField] private GameObject informationPopup;
		[SerializeField] private tk2dTextMesh informationText;
		/// <summary>
		/// Ids of pending bundles this scene waits on; the list shrinks as each id leaves the
		/// manager's pending list.
		/// </summary>
		[SerializeField] private List<int> waitAssetBundles = new List<int>(); 
	
		/// <summary>
		/// Progress denominator, set to one more than the starting wait count so the shown
		/// percentage never begins at zero.
		/// </summary>
		private int maxToDownload;
		private float currentDownloadPercent;
	#endregion
	#region unity callback methods
		private void OnLevelWasLoaded(int level)
		{
			if(informationPopup)
				informationPopup.SetActive(false);
			if(AssetBundleManager.instance.bundlesRemainingToDownload.Count>0)
			{
				for(int i = 0;i<AssetBundleManager.instance.bundlesRemainingToDownload.Count;i++)
				{
					// On the map scene, every pending bundle outside 5000000 to 5999999 is waited
					// on.
					if(Application.loadedLevelName == LoadingManager.Scene.MapScene.ToString())
					{
						if(AssetBundleManager.instance.bundlesRemainingToDownload[i]<5000000 || AssetBundleManager.instance.bundlesRemainingToDownload[i]>5999999)
						{
							waitAssetBundles.Add(AssetBundleManager.instance.bundlesRemainingToDownload[i]);	
						}
					}
					else if(Application.loadedLevelName == LoadingManager.Scene.RunnerProtoScene.ToString())
					{
						// On the runner scene, only the selected mount's bundle and the bundles of
						// the profile's pets are waited on.
						if(!string.IsNullOrEmpty(UserProfileManager.instance.UserProfile.SelectedMount))
						{
							MountDataModel temp_mdm = DMAccessManager.instance.GetSingle<MountDataModel>(UserProfileManager.instance.UserProfile.SelectedMount);	
							if(temp_mdm!=null)
							{
								if(temp_mdm.assetBundleId == AssetBundleManager.instance.bundlesRemainingToDownload[i])
								{
									waitAssetBundles.Add(AssetBundleManager.instance.bundlesRemainingToDownload[i]);
								}
							}
						}
						
						for(int j=0;j<UserProfileManager.instance.UserProfile.Pets.Length;j++)
						{
							CreatureDataModel temp_cdm = DMAccessManager.instance.GetSingle<CreatureDataModel>(UserProfileManager.instance.UserProfile.Pets[j].Id);
							if(temp_cdm!=null)
							{
								if(temp_cdm.assetBundleId ==  AssetBundleManager.instance.bundlesRemainingToDownload[i])
								{
									waitAssetBundles.Add(AssetBundleManager.instance.bundlesRemainingToDownload[i]);
								}
							}
						}
					}
				}
			}
			
			if(waitAssetBundles.Count > 0)
			{
				// For example, 3 waited bundles give maxToDownload 4, so the target is 100 -
				// 3/4*100 = 25 at first and 100 once all are gone.
				maxToDownload = waitAssetBundles.Count + 1;
				currentDownloadPercent = 0.0f;
				if(informationPopup && !informationPopup.activeSelf)
					informationPopup.SetActive(true);
			}
		}
	
	
		private void Update()
		{
			if(waitAssetBundles.Count > 0)
			{
				// Walks backward so RemoveAt does not shift entries that have not been checked
				// yet.
				for(int i = waitAssetBundles.Count-1;i>=0;i--)
				{
					bool temp_containsAB = false;
					for (int j = 0; j < AssetBundleManager.instance.bundlesRemainingToDownload.Count; j++) 
					{
						if(AssetBundleManager.instance.bundlesRemainingToDownload[j] == waitAssetBundles[i])
						{
							temp_containsAB = true;
							break;
						}
					}
					
					if(!temp_containsAB)
						waitAssetBundles.RemoveAt(i);	
				}
				
				float newDownloadPercent = Mathf.Max(0.0f,100-((float)waitAssetBundles.Count/(float)maxToDownload*100));
				// A small lerp factor eases the shown value toward the target, so the display
				// trails real progress; fixedDeltaTime keeps the step independent of frame rate.
				currentDownloadPercent = Mathf.Lerp(currentDownloadPercent,newDownloadPercent,0.1f*Time.fixedDeltaTime);
				
				if(informationText != null)
				{
					// Formats to one decimal place, e.g. 25.0.
					informationText.text = string.Empty + string.Format("{0:F1}",currentDownloadPercent);
					informationText.Commit();
				}
			}
			else if(informationPopup && informationPopup.activeSelf)
				informationPopup.SetActive(false);
		}
	#endregion
}
