/*
 * Leaves fading water splats, taken from a pool of Splat objects, where water lands within
 * horizontal bounds and above a floor. It drops splats too close to the last one and returns each
 * splat to the pool once it has faded.
 */
using UnityEngine;

public class Water : FContainer {
	ObjectPool<Splat> _splats = new ObjectPool<Splat>(() => { return new Splat(); }, 20);

	float _minX;
	float _maxX;
	float _minY;
	float _lastX;
	float _lastY;
	float _splatWidth;
	float _splatHeight;

	public Water(float minX, float maxX, float minY) {
		_minX = minX;
		_maxX = maxX;
		_minY = minY;

		FAtlasElement element = Futile.atlasManager.GetElementWithName("Splat");

		_splatWidth = element.sourceRect.width;
		_splatHeight = element.sourceRect.height;
	}

	public void Reset() {
		// Each PutObject must remove the splat from objects, or this loop would never end.
		while (_splats.objects.Count > 0) {
			Splat splat = _splats.objects[0];
			splat.RemoveFromContainer();
			_splats.PutObject(splat);
		}
	}

	public void AddSplat(Vector2 pos) {
		// If the new splat isn't far enough away from the last, ignore it
		if (NMMath.calcSquaredDistance(pos.x, pos.y, _lastX, _lastY) < 30 * 30) {
			return;
		}
		// If the splat is off screen, ignore it
		if (pos.x - (_splatWidth * 0.5f) < _minX || pos.x + (_splatWidth * 0.5f) > _maxX || pos.y - (_splatHeight * 0.5f) < _minY) {
			return;
		}

		Splat splat = _splats.GetObject();
		splat.Reset();
		splat.SetPosition(pos);
		AddChild(splat);

		_lastX = pos.x;
		_lastY = pos.y;
	}

	public void Update(float time) {
		// The loop runs backwards because PutObject removes the splat from objects mid-loop.
		for (int i = (_splats.objects.Count - 1); i >= 0; i--) {
			Splat splat = _splats.objects[i];
			splat.Update(time);

			if (splat.progress >= 1) {
				splat.RemoveFromContainer();
				_splats.PutObject(splat);
			}
		}
	}
}
