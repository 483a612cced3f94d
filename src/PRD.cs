using System;

// Pseudo-random distribution: the n-th roll since the last proc succeeds with chance c * n, with c
// chosen so that procs come at the given percent on average but are spread more evenly.
public class PRD {
	public int probability { get; private set; }
	readonly double c;
	int n;

	public PRD(int probability) {
		this.probability = probability;
		double p = probability / 100.0, lo = 0, hi = p;
		if (p >= 1) c = 1;
		else if (p > 0) {
			for (int i = 0; i < 40; i++) {
				c = (lo + hi) / 2;
				if (ProcRate(c) > p) hi = c; else lo = c;
			}
		}
	}

	static double ProcRate(double c) {
		double procBefore = 0, expectedRolls = 0;
		for (int n = 1; procBefore < 1; n++) {
			double p = Math.Min(1, n * c) * (1 - procBefore);
			procBefore += p;
			expectedRolls += n * p;
		}
		return 1 / expectedRolls;
	}

	// Each read is one roll.
	public bool isProc {
		get {
			n++;
			if (UnityEngine.Random.value < c * n) {
				n = 0;
				return true;
			}
			return false;
		}
	}
}
