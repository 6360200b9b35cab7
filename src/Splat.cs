/*
 * A faint sprite, randomly scaled and rotated, that fades from 0.15 alpha to zero as Update
 * advances its progress to 1. Water pools and reuses it.
 */
using UnityEngine;

public class Splat : FSprite {
	float _progress;

	public Splat() : base("Splat") {
		Reset();
	}

	public void Reset() {
		alpha = 0.15f;
		// The progress starts between 0 and 0.2 and gains 0.5 per unit of time. A splat therefore
		// lasts 1.6 to 2 time units, for example 1.6 when it starts at 0.2.
		_progress = NMRandom.Range(0.0f, 0.2f);
		scale = NMRandom.Range(0.8f, 1);
		rotation = NMRandom.Float(360);
	}

	public void Update(float time) {
		_progress += time * 0.5f;
		_progress = Mathf.Clamp01(_progress);

		alpha = NMMath.Lerp_clamp_ease(0.15f, 0, _progress, EaseMethods.easeMethodInQuart);
	}

	public float progress {
		get { return _progress; }
	}
}
