/*
 * Holds one promotion row: a type cast from its numeric column, a target id, and a value kept as
 * SecureFloat. It is valid between two inclusive Unix times checked against the service's server
 * time.
 */
using System.Collections.Generic;

public class Promotion {
	public int id;
	public enum PromoType {
		CharacterDiscount,
		SkinDiscount,
		GemDiscount,
		ChestDiscount,
		Bundles,
		BonusExp,
		BonusCoin,
		SpecialWheel,
		SpecialRelicTable
	}
	public PromoType type;
	public int targetId;
	public SecureFloat value;

	long validityStart;
	public long validityEnd;

	IBackendService _service;

	public Promotion(Dictionary<string, object> data, IBackendService service){
		id = System.Convert.ToInt32 (data ["id"]);
		type = (PromoType)System.Convert.ToInt32 (data ["promotion_type"]);
		targetId = System.Convert.ToInt32 (data ["target_id"]);
		value = (SecureFloat)(float)System.Convert.ToDouble (data ["value"]);
		validityStart = System.Convert.ToInt64 (data ["validity_start"]);
		validityEnd = System.Convert.ToInt64 (data ["validity_end"]);
		_service = service;
	}

	public float invValue {
		// This is the complement of value, so a value of 0.2 gives 0.8.
		get { return 1f - value; }
	}

	public bool isValid {
		get { 
			var currentTime = DateTimeUtil.ToUnix (_service.ServerTime);
			return currentTime >= validityStart && currentTime <= validityEnd;
		}
	}
}
