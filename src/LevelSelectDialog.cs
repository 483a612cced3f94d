/*
 * Level picker with two carousels: a world panel and a stage panel, of which UpdatePanel shows one
 * and refreshes it. Enter may pass a Stage to preselect its world and stage, SelectWorld moves
 * from worlds to stages, and SelectStage or Play starts the chosen stage after a delay. Buttons
 * are spawned from templates the first time an id is seen and cached in paired dictionaries, id to
 * button and button to model, so reopening the dialog reuses them. Each frame, Update highlights
 * the centred world and keeps the character panel matched to the centred stage.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LevelSelectDialog : BaseMenu
{
	public CharacterPanel characterPanel;

	public GameObject worldPanel;
	public UICenterOnChild worldSelection;
	public UIGrid worldGrid;
	public UICenterOnClick eventWorldBtn;
    public GameObject eventWorldPanel;
	public GameObject worldTemplate;
	public UILabel worldTitle;
	public UI2DSprite worldIcon;
	public UILabel completionLabel;
	public GameObject completionIndicator;

	public GameObject stagePanel;
	public UICenterOnChild stageSelection;
	public UIGrid stageGrid;
	public GameObject stageTemplate;
	public GameObject speedUpDialog;

	public float delay = 0f;

	/// <summary>
	/// Each pair is filled together, so a button found by id also maps back to its world or stage.
	/// </summary>
	Dictionary<int, GameObject> worldBtn;
	Dictionary<GameObject, World> worldMap;

	Dictionary<int, GameObject> stageBtn;
	Dictionary<GameObject, Stage> stageMap;

	/// <summary>
	/// Filled once in Awake with only BonusExp and BonusCoin promotions that were valid at that
	/// moment.
	/// </summary>
	List<Promotion> validPromotions;

	World activeWorld;
	World selectedWorld;
	Stage selectedStage;

	public event Action onPlay;

	private void Awake()
	{
		worldBtn = new Dictionary<int, GameObject>();
		worldMap = new Dictionary<GameObject, World>();

		stageBtn = new Dictionary<int, GameObject>();
		stageMap = new Dictionary<GameObject, Stage>();

		validPromotions = new List<Promotion>();

		IBackendService backend = ApplicationController.Instance.GetBackendService();
		foreach(var item in backend.GetPromotions())
		{
			if(item.type == Promotion.PromoType.BonusExp ||
			   item.type == Promotion.PromoType.BonusCoin)
			{
				if(item.isValid)
				{
					validPromotions.Add(item);
				}
			}
		}
	}

	protected override void OnDisable()
	{
		base.OnDisable();

		// With the selection cleared, the next Enter without a stage argument starts again from
		// the world panel.
		selectedWorld = null;
		selectedStage = null;
	}

	public override void RespondToBackButton()
	{
		// From the stage panel back returns to the worlds; from the world panel it closes the
		// dialog.
		if(NGUITools.GetActive(stagePanel))
		{
			Back();
		}
		else
		{
			Close();
		}
	}

	private void Update()
	{
		if(NGUITools.GetActive(worldPanel))
		{
			World world;
			GameObject center = worldSelection.centeredObject;
			if(center != null && worldMap.TryGetValue(center, out world))
			{
				// activeWorld tracks the world whose "Sprite" child is switched on; when the
				// centred button changes, the old highlight is turned off and the new one on.
				if(activeWorld == null)
				{
					NGUITools.SetActive(center.transform.Find("Sprite").gameObject, true);
					activeWorld = world;
				}
				else if(activeWorld.id != world.id)
				{
					GameObject activeCenter = worldBtn[activeWorld.id];
					NGUITools.SetActive(activeCenter.transform.Find("Sprite").gameObject, false);
					NGUITools.SetActive(center.transform.Find("Sprite").gameObject, true);
					activeWorld = world;
				}
			}
		}
		else if(NGUITools.GetActive(stagePanel))
		{
			Stage stage;
			GameObject center = stageSelection.centeredObject;
			if(center != null && stageMap.TryGetValue(center, out stage))
			{
				// A negative reqChar means the stage needs no particular character, so the
				// player's selected character is shown; SetData is only called when the shown
				// character differs.
				if(stage.reqChar < 0)
				{
					if(CharacterManager.selectedCharacter.id != characterPanel.activeChar.id)
					{
						characterPanel.SetData(CharacterManager.selectedCharacter);
					}
				}
				else if(stage.reqChar != characterPanel.activeChar.id)
				{
					characterPanel.SetData(CharacterManager.GetCharacter(stage.reqChar));
				}
			}
		}
	}

	public override void Enter(Action callback = null, params object[] o)
	{
		if(o.Length > 0)
		{
			// The first extra argument must be a Stage, or the cast throws; setting both world and
			// stage lets UpdatePanel open the stage panel directly unless world selection is
			// enabled.
			Stage stage = (Stage)o[0];
			selectedWorld = StageManager.GetWorld(stage);
			selectedStage = stage;
		}

		UpdatePanel();
		Enter(callback);
	}

	private void UpdateWorldPanel()
	{
		Dictionary<int, World> worldList = StageManager.GetAllWorld();
		World firstWorld = null;
		foreach(World world in worldList.Values)
		{
			GameObject btn;
			if(!worldBtn.TryGetValue(world.id, out btn))
			{
				// Worlds with id 999 or above reuse the single eventWorldPanel instead of spawning
				// a button.
				if(world.id >= 999)
				{
					btn = eventWorldPanel;
				}
				else
				{
					btn = worldTemplate.Spawn(worldGrid.transform.position);
					btn.transform.parent = worldGrid.transform;
					btn.transform.localScale = new Vector3(1f, 1f, 1f);
					// World 3, for example, gets the name "world00003".
					btn.name = "world" + world.id.ToString("00000");
				}
				NGUITools.SetActive(btn, true);
				worldBtn.Add(world.id, btn);
				worldMap.Add(btn, world);
			}

			int completedStages = StageManager.GetTotalCompletedStages(world);
			int totalStages = StageManager.GetTotalStages(world);

			// A world's boss stage has id world.id*10+9 (world 3 gives stage 39), and the world
			// counts as completed once the zombie with id bossId*10 is unlocked.
			Stage stage = StageManager.GetStage(world, world.id*10+9);
			StageData data = stage != null ? StageManager.GetStageData(stage) : null;
			bool isCompleted = data != null ? PlayerDataManager.Instance.IsZombieUnlocked(data.bossId * 10) : false;
			// Seven of ten stages done shows "07/10".
			btn.transform.Find("ProgressInfo").Find("Label").GetComponent<UILabel>().text = completedStages.ToString("00") + "/" + totalStages.ToString("00");

			UI2DSprite bossIcon = btn.transform.Find("Boss").GetComponent<UI2DSprite>();
			bossIcon.sprite2D = world.iconBoss;
			// The boss icon stays a black silhouette until the world is completed; event worlds
			// always show it in white.
			bossIcon.color = (isCompleted || world.id >= 999) ? Color.white : Color.black;

			if(StageManager.IsUnlocked(world))
			{
				btn.transform.Find("Label").GetComponent<UILabel>().text = world.name;
				if(world.type == StageType.Normal)
				{
					// firstWorld ends up as the last unlocked Normal world in enumeration order,
					// and it is centred when no stage was preselected.
					firstWorld = world;
				}
			}
			else
			{
				btn.transform.Find("Label").GetComponent<UILabel>().text = string.Empty;
			}
			btn.transform.Find("Map").GetComponent<UI2DSprite>().sprite2D = world.icon;

			NGUITools.SetActive(btn.transform.Find("CompleteIndicator").gameObject, isCompleted);

			// World 0 and event worlds get no lock id; world 5 gets "lock_world_05".
			if(world.id > 0 && world.type != StageType.Event)
			{
				UILock lockObject = btn.GetComponent<UILock>();
				lockObject.lockId = "lock_world_" + world.id.ToString("00");
			}
		}
		if(selectedStage == null)
		{
			// Recentring runs 0.1 s later, after the worldGrid.Reposition call at the end of this
			// method has already laid out the buttons.
			CoroutineHelper.DoAfter(this, 0.1f, worldBtn[firstWorld.id].GetComponent<UICenterOnClick>().ReCenter);
		}
		else
		{
			GameObject centerObject = null;
			if(worldBtn.TryGetValue(StageManager.GetWorld(selectedStage).id, out centerObject))
			{
				CoroutineHelper.DoAfter(this, 0.1f, centerObject.GetComponent<UICenterOnClick>().ReCenter);
			}
			else
			{
				// If the preselected stage's world has no cached button, the event world button is
				// centred instead.
				CoroutineHelper.DoAfter(this, 0.1f, eventWorldBtn.ReCenter);
			}
		}
		worldGrid.Reposition();
	}

	private void UpdateStagePanel()
	{
		// The cache holds buttons for every world seen so far, so all are hidden first and only
		// the selected world's stages are shown again.
		foreach(GameObject btn in stageBtn.Values)
		{
			NGUITools.SetActive(btn.gameObject, false);
		}

		if(selectedWorld != null)
		{
			Stage bossStage = StageManager.GetStage(selectedWorld, selectedWorld.id*10+9);
			StageData data = bossStage != null ? StageManager.GetStageData(bossStage) : null;
			bool isCompleted = data != null ? PlayerDataManager.Instance.IsZombieUnlocked(data.bossId * 10) : false;

			int completedStages = StageManager.GetTotalCompletedStages(selectedWorld);
			int totalStages = StageManager.GetTotalStages(selectedWorld);

			completionLabel.text = completedStages.ToString("00") + "/" + totalStages.ToString("00");
			NGUITools.SetActive(completionIndicator, isCompleted);

			worldTitle.text = selectedWorld.name;
			worldIcon.sprite2D = selectedWorld.iconWide;
			
			Dictionary<int, Stage> stageList = StageManager.GetStages(selectedWorld);
			if(stageList != null)
			{
				Stage firstStage = null;
				foreach(Stage stage in stageList.Values)
				{
					GameObject btn;
					if(!stageBtn.TryGetValue(stage.id, out btn))
					{
						btn = stageTemplate.Spawn(stageGrid.transform.position);
						btn.transform.parent = stageGrid.transform;
						btn.transform.localScale = new Vector3(1f, 1f, 1f);
						btn.name = "stage" + stage.id.ToString("00000");
						stageBtn.Add(stage.id, btn);
						stageMap.Add(btn, stage);
					}

					NGUITools.SetActive(btn.gameObject, true);
					btn.transform.Find("Title").GetComponent<UILabel>().text = stage.name;

					string exp = string.Empty;
					string coin = string.Empty;
					// A promotion with a negative targetId applies to every stage, otherwise only
					// to the stage with that id; a later match of the same type overwrites an
					// earlier one. A value of 1.5 yields " [00FF00]x1.5[-]" in NGUI green, and 2
					// yields "x2".
					foreach(var item in validPromotions)
					{
						if(item.targetId < 0 || item.targetId == stage.id)
						{
							switch(item.type)
							{
								case Promotion.PromoType.BonusExp:
									exp = " [00FF00]x" + ((float)item.value).ToString("0.#") + "[-]";
									break;
								case Promotion.PromoType.BonusCoin:
									coin = " [00FF00]x" + ((float)item.value).ToString("0.#") + "[-]";
									break;
							}
						}
					}

					Transform stageInfo = btn.transform.Find("StageInfo");
					// "#,0" adds group separators, so 12500 shows as "12,500".
					stageInfo.Find("Coin").Find("Label").GetComponent<UILabel>().text = stage.coin.ToString("#,0") + coin;
					stageInfo.Find("Exp").Find("Label").GetComponent<UILabel>().text = stage.exp.ToString("#,0") + exp;
					
					if(StageManager.IsUnlocked(stage))
					{
						NGUITools.SetActive(btn.transform.Find("Lock").gameObject, false);
						Transform playBtn = btn.transform.Find("PlayBtn");
						NGUITools.SetActive(playBtn.gameObject, true);
						playBtn.Find("StaminaCost").Find("Label").GetComponent<UILabel>().text = stage.cost.ToString();
						// firstStage ends as the last unlocked stage in enumeration order.
						firstStage = stage;
					}
					else
					{
						NGUITools.SetActive(btn.transform.Find("Lock").gameObject, true);
						Transform playBtn = btn.transform.Find("PlayBtn");
						NGUITools.SetActive(playBtn.gameObject, false);
					}

					if(stage.id > 0 && stage.type != StageType.Event)
					{
						UILock lockObject = btn.GetComponent<UILock>();
						lockObject.lockId = "lock_stage_" + stage.id.ToString("00");
					}
				}

				// A preselected stage is kept only if it belongs to this world; otherwise the last
				// unlocked stage is used, and if no stage is unlocked nothing is recentred.
				if(selectedStage == null || StageManager.GetWorld(selectedStage).id != selectedWorld.id)
				{
					selectedStage = firstStage;
				}

				if(selectedStage != null)
				{
					CoroutineHelper.DoAfter(this, 0.1f, stageBtn[selectedStage.id].GetComponent<UICenterOnClick>().ReCenter);
				}
			}
		}
		stageGrid.Reposition();
	}

	private void UpdatePanel()
	{
		// World selection counts as enabled when any world with id above 0 has an Unlocked lock
		// status; the world panel then shows even when a world is preselected.
		bool isWorldSelectionEnabled = false;
		foreach(var item in StageManager.GetAllWorld().Values)
		{
			UILock.LockStatus status = UILock.CheckStatus("lock_world_" + item.id.ToString("00"));
			if(item.id > 0 && status == UILock.LockStatus.Unlocked)
			{
				isWorldSelectionEnabled = true;
				break;
			}
		}

		if(selectedWorld == null || isWorldSelectionEnabled)
		{
			NGUITools.SetActive(worldPanel, true);
			NGUITools.SetActive(stagePanel, false);
			UpdateWorldPanel();
		}
		else
		{
			NGUITools.SetActive(worldPanel, false);
			NGUITools.SetActive(stagePanel, true);
			UpdateStagePanel();
		}
	}

	public void SelectWorld(GameObject sender)
	{
		UICenterOnChild centerOnChild = worldGrid.GetComponent<UICenterOnChild>();
		// A tap on a world button that is not yet centred changes nothing here.
		if(centerOnChild.centeredObject == sender)
		{
			if(worldMap.ContainsKey(sender))
			{
				if(StageManager.IsUnlocked(worldMap[sender]))
				{
					selectedWorld = worldMap[sender];
					UpdatePanel();
				}
			}
			else
			{
				// A centred sender with no mapped world opens world 999.
				selectedWorld = StageManager.GetWorld(999);
				UpdatePanel();
			}
		}
	}

	public void SelectStage(GameObject sender)
	{
		UICenterOnChild centerOnChild = stageGrid.GetComponent<UICenterOnChild>();
		if(centerOnChild.centeredObject == sender)
		{
			// A tap on the centred stage selects it (null if the sender is unmapped) and plays; in
			// every case the tapped stage is then recentred.
			stageMap.TryGetValue(sender, out selectedStage);
			Play();
		}
		
		Stage stage;
		if(stageMap.TryGetValue(sender, out stage))
		{
			stageBtn[stage.id].GetComponent<UICenterOnClick>().ReCenter();
		}
	}

	public void Back()
	{
		selectedWorld = null;
		UpdatePanel();
	}

	public void Play()
	{
		if(selectedStage != null)
		{
			// When the stage cannot start, speedUpDialog is shown for the active character
			// instead.
			if(StageManager.PlayDelayed(selectedStage, delay))
			{
				if(onPlay != null)
				{
					onPlay();
				}
				// onPlay fires at once, and input stays blocked for the delay until the dialog
				// unblocks it and closes.
				UIController.Instance.BlockInput();
				CoroutineHelper.DoAfter(this, delay, () => {
					UIController.Instance.UnblockInput();
					Close();
				});
			}
			else
			{
				UIController.Instance.Show(speedUpDialog, characterPanel.activeChar);
			}
		}
	}
}
