/*
 * Shows a survivor that pops in after a delay and then bobs in a one-second loop. Both sprites use
 * the same element: a black silhouette on top of a wipe sprite. The silhouette fades as the figure
 * grows from half to full scale. While idling, the wipe sprite's top is trimmed to squash it.
 * Reset picks the element and restarts the sequence, and Finish jumps straight to idle.
 */
using UnityEngine;

public class Survivor : FContainer
{
	public const int nrOfSurvivorTypes = 8;

	FWipeSprite _back;
	FSprite _front;
	
	string _survivorId;
	
	SurvivorStates _state;
	float _progress;
	
	float _baseY;
	
	float _moveProgress;
	
	public bool playSound;

    /// <summary>
    /// Multiplies every scale set here and the width and height getters.
    /// </summary>
    public float baseScale = 1f;
	
	public Survivor()
	{
		_back = new FWipeSprite("Survivor_0");
		AddChild(_back);
		
		_front = new FSprite("Survivor_0");
		_front.color = Color.black;
		AddChild(_front);
		
		_back.anchorY = 0;
		_front.anchorY = 0;
		
		_state = SurvivorStates.Delay;
		_progress = 0;
	}

	public void Reset(float delay, string survivorId = null)
	{
		SurvivorInfo survivor = null;
		
		if(survivorId == null)
		{
			// A null id picks a random unlocked survivor.
			survivor = SurvivorData.instance.GetRandomUnlockedSurvivor();
		}
		else
		{
			survivor = SurvivorData.instance.GetSurvivorInfo(survivorId);
		}

		// Sprite elements are swapped only when the survivor changes.
		if(survivor.survivorId != _survivorId)
		{
			_back.SetElementByName(survivor.element);
			_front.SetElementByName(survivor.element);
	
			_survivorId = survivor.survivorId;
		}
		
		_state = SurvivorStates.Delay;
		// In the Delay state, _progress counts down the delay.
		_progress = delay;
		y = _baseY;
		
		_moveProgress = 0;
		
		scale = 0;
		_front.alpha = 1;
		
		playSound = false;
		
		// With a delay of 0, this call moves straight to Appearing at half scale.
		Update(0);
	}
	
	public void Finish()
	{
		scale = baseScale;
		_front.alpha = 0;
		
		_state = SurvivorStates.Idle;
		
		y = _baseY;
	}
	
	public void Update(float time)
	{
		switch(_state)
		{
			case SurvivorStates.Delay:
				_progress -= time;
				if(_progress <= 0)
				{
					scale = 0.5f * baseScale;
					
					_state = SurvivorStates.Appearing;
					_progress = 0;

					if(playSound)
					{
						SoundPlayer.instance.PlaySound("Resident_Pop_Up");
					}
				}	
				break;
			
			case SurvivorStates.Appearing:
				
				// At four times the time rate, appearing takes a quarter of a second.
				_progress += time * 4;
				_progress = Mathf.Clamp01(_progress);
				
				scale = baseScale * NMMath.Lerp_ease(0.5f, 1, _progress, EaseMethods.easeMethodOutBack);
				_front.alpha = 1 - (_progress * 1.5f);

				if(_progress >= 1)
				{
					_state = SurvivorStates.Idle;
					_progress = 0;
				}
				break;
			
			case SurvivorStates.Idle:
				
				_moveProgress += time;
				// Over each one-second cycle, the first half squashes the figure and the second
				// half rests.
				float idlingProgress = RXMath.Mod(_moveProgress, 1);
				
				if(idlingProgress < 0.5f)
				{
					float wipeValue = 1 - NMMath.C_curve(idlingProgress * 2) * 0.05f;
					_back.wipeTopAmount = wipeValue;
					// The figure moves down by the scaled height trimmed from its top.
					y = _baseY - _back.height * baseScale * (1 - wipeValue);
				}
				else
				{
					_back.wipeTopAmount = 1;
					y = _baseY;
				}
				
				break;
		}
	}
	

	#region Getters/Setters
	
	public SurvivorStates state
	{
		get { return _state; }
	}
	
	public string survivorId
	{
		get { return _survivorId; }
	}
	
	public float width
	{
		// Uses the element's source size times baseScale, not the current animated scale.
		get { return _front.element.sourceSize.x * baseScale; }
	}
	
	public float height
	{
		get { return _front.element.sourceSize.y * baseScale; }
	}

	public float baseY
	{
		set { _baseY = value; }
	}

	#endregion
}

public enum SurvivorStates
{
	Delay,
	Appearing,
	Idle
}
