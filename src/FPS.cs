using UnityEngine;

/// <summary>
/// Shows a per-interval FPS on the GUIText and can also keep a global average across instances
/// while counting is on.
/// </summary>
public class FPS : MonoBehaviour
{
	private static float staticAccum = 0.0f;
	private static float staticFrames = 0.0f;

	public float updateInterval = 0.5f;

	private static bool isCounting;
	private float accum; // FPS accumulated over the interval
	private int frames; // Frames drawn over the interval
	private float timeleft; // Left time for current interval
	private GUIText cachedGUIText;


	/// <summary>
	/// Gets the averaged FPS.
	/// </summary>
	/// <value>The averaged FPS.</value>
	public static float averagedFPS
	{
		// Before any counted frame this is 0/0 and yields NaN.
		get { return staticAccum / staticFrames; }
	}

	/// <summary>
	/// Starts the FPS average counting.
	/// </summary>
	public static void StartAverage()
	{
		isCounting = true;
	}

	/// <summary>
	/// Stops the FPS average counting.
	/// </summary>
	public static void StopAverage()
	{
		isCounting = false;
	}

	/// <summary>
	/// Resets the FPS average counting.
	/// </summary>
	public static void ResetAverage()
	{
		// Does not change whether counting is on; call StopAverage separately.
		staticAccum = staticFrames = 0;
	}

	// Use this for initialization
	void Start()
	{
		this.cachedGUIText = this.guiText;
		timeleft = updateInterval;
	}

	// Update is called once per frame
	void Update()
	{
		timeleft -= Time.unscaledDeltaTime;
		// Averages per-frame FPS, not frames over time: 60 FPS for 0.25s and 20 FPS for 0.25s
		// reads 40, not the time-weighted figure.
		accum += 1.0f / Time.unscaledDeltaTime; // add FPS
		++frames;

		if (isCounting)
		{
			staticAccum += 1.0f / Time.unscaledDeltaTime;
			staticFrames++;
		}

		// Time to display new FPS?
		if (timeleft <= 0.0)
		{
			// display two fractional digits (f2 format)
			float thisFPS = accum / frames;

			if (cachedGUIText)
			{
				string newText = string.Format("{0:F2} FPS", thisFPS);
				this.guiText.text = newText;

				// Under 10 FPS shows red, 10 to under 30 yellow, 30 and above green.
				if (thisFPS < 10)
					this.guiText.color = Color.red;
				else
					if (thisFPS < 30)
						this.guiText.color = Color.yellow;
					else
						this.guiText.color = Color.green;
			}

			timeleft = updateInterval;
			accum = 0.0f;
			frames = 0;
		}
	}
}
