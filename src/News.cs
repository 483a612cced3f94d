/*
 * Wraps one news row with its display text, image and a dialog prefab name loaded through
 * ResourceManager. It also holds a click action string that is split on spaces into a command word
 * and its arguments. Validity is an inclusive Unix-time window checked against the backend's
 * server time.
 */
using UnityEngine;
using System.Collections.Generic;

public class News {
	public const string SHOP_PROMOTION = "shop_promotion";
	public const string BUND_PROMOTION = "bund_promotion";
	public const string CHAR_PROMOTION = "char_promotion";
	public const string QUEST_EVENT    = "quest_event";
	public const string WHEEL_EVENT    = "wheel_event";
	public const string RELIC_EVENT    = "relic_event";
	public const string STAGE_EVENT    = "stage";

	public int id;
	public string imageUrl;
	public string title;
	public string message;
	string _detailDialogString;
	public string additionalParam;
	public string clickAction;
	public string clickMessage;
	// Note: clickAction uses word separated by space as param. 
	// e.g. shop shop_promotion means ClearMenu(); OpenMenu(MenuType.Shop); shop.Open("shop_promotion")
	// specification:
	// - shop shop_promotion
	// - shop bund_promotion
	// - shop char_promotion
	// - quest_event <ID>
	// - wheel_event <ID>
	// - relic_event <ID>
	// - stage <ID>
	string[] _splitAction;

	long validityStart;
	public long validityEnd;

	IBackendService _service;

	public News(Dictionary<string, object> data, IBackendService service){
		id = System.Convert.ToInt32 (data ["id"]);
		imageUrl = (string)data ["image_url"];
		title = (string)data ["title"];
		message = (string)data ["message"];
		_detailDialogString = (string)data ["detail_dialog"];
		additionalParam = (string)data ["add_param"];
		clickAction = (string)data ["click_action"];
		clickMessage = (string)data ["click_message"];
		validityStart = System.Convert.ToInt64 (data ["validity_start"]);
		validityEnd = System.Convert.ToInt64 (data ["validity_end"]);
		_service = service;
	}

	public GameObject detailDialog {
		// The prefab is loaded anew on every read rather than cached.
		get { return ResourceManager.Load<GameObject> (_detailDialogString); }
	}

	public string[] splitAction{
		get {
			if (_splitAction == null) {
				// The split is done once and cached, so "quest_event 12" gives ["quest_event",
				// "12"]. Changing clickAction afterwards does not refresh the cached array.
				_splitAction = clickAction.Split (' ');
			}
			return _splitAction;
		}
	}

	public bool isValid {
		get { 
			var currentTime = DateTimeUtil.ToUnix (_service.ServerTime);
			// Both bounds are inclusive, so an item is still valid at exactly validityEnd.
			return currentTime >= validityStart && currentTime <= validityEnd;
		}
	}
}
