// The almanac (MenuHub's BtnAlmanac): one row a zombie skin, locked until a kill of it unlocks it, with the skin's next
// almanac reward still to claim; its claim button goes through ZombieManager.ClaimReward, and the list and the hub's
// almanac marker follow.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AlmanacMenu : BaseMenu
{
	public UIGrid grid;
	public GameObject template;

	Dictionary<GameObject, AlmanacReward> rewardMap = new Dictionary<GameObject, AlmanacReward>();

	protected override IEnumerator LoadMenu()
	{
		TopPanel.title = Localization.Get("general.title.Almanac");
		yield return ZombieManager.GetSortedAlmanacRewardsAsync();
		var rewards = (Dictionary<int, AlmanacReward>)ZombieManager.asyncResult;
		foreach (Transform row in grid.GetChildList())
			row.gameObject.Recycle();
		rewardMap.Clear();
		foreach (List<ZombieSkin> skins in ZombieManager.GetAllSkin().Values)
		{
			foreach (ZombieSkin skin in skins)
			{
				GameObject row = template.Spawn(grid.transform.position);
				row.transform.parent = grid.transform;
				row.name = "skin" + skin.id;
				row.transform.Find("Name").GetComponent<UILabel>().text = skin.name;
				row.transform.Find("Desc").GetComponent<UILabel>().text = skin.desc;
				NGUITools.SetActive(row.transform.Find("Locked").gameObject, !PlayerDataManager.Instance.IsZombieUnlocked(skin.id));
				AlmanacReward reward;
				rewards.TryGetValue(skin.id, out reward);
				NGUITools.SetActive(row.transform.Find("Reward").gameObject, reward != null);
				if (reward == null) continue;
				row.transform.Find("Reward/Mission").GetComponent<UILabel>().text = reward.missionDesc;
				row.transform.Find("Reward/Gems").GetComponent<UILabel>().text = reward.reward.ToString();
				rewardMap.Add(row.transform.Find("Reward/ClaimBtn").gameObject, reward);
			}
		}
		grid.Reposition();
		yield return StartCoroutine(base.LoadMenu());
	}

	public override void RespondToBackButton()
	{
		ApplicationController.Instance.GoToMenu("MenuHub");
	}

	// A refused claim (not unlocked yet, or already given) leaves everything as it is.
	public void Claim(GameObject sender)
	{
		if (!ZombieManager.ClaimReward(rewardMap[sender])) return;
		UIController.Instance.CheckAll();
		StartCoroutine(LoadMenu());
	}
}
