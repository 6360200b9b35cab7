/*
 * Shows a medal icon that, once Show is called, waits out a delay, then drops in from triple size
 * while fading in, and fires ray and star particle bursts when it lands. The constructor picks the
 * sprite from the rank. For a rank not yet earned, it darkens the medal and may overlay a radial
 * wipe with a percentage. AddBanner puts a banner and a capped count behind the medal. Show must
 * run before the drop finishes, because the Dropping step uses the particle system without a null
 * check. Sparkle adds an ongoing sparkle emitter.
 */
using System;
using UnityEngine;

public class Medal : FSpacer
{
	public enum RankStates
	{
		BRONZE,
		SILVER,
		GOLD,
		DIAMOND
	}
	ParticleSystems _particleSystem;
	FContainer _particleLayerBottom;
	FContainer _particleLayerTop;

	FSprite _medal;
	FRadialWipeSprite _medalProgress;

	int _rank;
	MedalStates _state;
	float _progress;
	
	float _scaleSource;
	float _scaleDest;

	float _delayTime;

	float _orgX;
	float _orgY;

	float _shakeTime;
	
	public static int[] scoreForRank = new int[]
	{ 25, 50, 75, 100 };
	
	/// <summary>
	/// Index 1 (100) is the divisor for the progress drawn on a medal that is not yet earned.
	/// </summary>
	public static int[] rankStatesValues = new int[]
	{ 1, 100, 250 };

	public Medal(int rank, int rankState) : base(FSpacerType.Vertical, false)
	{
		_rank = rank;
		
		string medalName = "Medal_";
		// A rank outside 0 to 3 leaves the name as "Medal_".
		switch(rank)
		{
			case 0: medalName += "Bronze"; break;
			case 1: medalName += "Silver"; break;
			case 2: medalName += "Gold"; break;
			case 3: medalName += "Diamond"; break;
		}

		_particleLayerBottom = new FContainer();
		AddStaticChild(_particleLayerBottom);
		
		_medal = new FSprite(medalName);
		AddChild(_medal);

        // A negative rankState also passes the check below, so the black color is replaced by the
        // dark stats color while the solid-colored shader stays.
        if(rankState < 0)
        {
            _medal.color = Color.black;
            _medal.shader = FShader.SolidColored;
        }

		_particleLayerTop = new FContainer();
		AddChild(_particleLayerTop);


		UpdatePositions();


		//no rank
		if(rankState < 1)
		{
			int collectedMedals = Stats.instance.medalsCollected[rank];

			// For example, 40 collected gives 40 / 100 = 0.4, drawn as a 40% wipe with the label
			// "40%". The overlay appears only for 1 to 100 collected.
			float progress = (float)collectedMedals / (float)rankStatesValues[1];
			
			_medal.color = Defines.COLOR_STATS_DARK;
	
			//in progress
			if(collectedMedals > 0 && progress <= 1)
			{
				_medalProgress = new FRadialWipeSprite(medalName, true, 0, progress);
				
				_medalProgress.x = _medal.x;
				_medalProgress.y = _medal.y;
				_medalProgress.alpha = 0.6f;
				AddStaticChild(_medalProgress);


				FLabel percent = new FLabel("Font", string.Format("{0}%", (int)Mathf.Round(progress * 100)));
				percent.x = _medal.x;
				percent.y = _medal.y;
				percent.scale = 0.7f;
				AddStaticChild(percent);
			}
		}
		
		_state = MedalStates.Idle;
		_progress = 0;
	}
	
	
	public void AddBanner(int collected, int rankState)
	{
		string bannerName = "Medal_Banner";

		// -1, 0 and any value not listed keep the plain banner.
		switch(rankState)
		{
            case -1:
			case 0: break;
			case 1: bannerName = "Medal_Banner_Cleared"; break;
			case 2: bannerName = "Medal_Banner_Complete"; break;
		}
		
		FSprite banner = new FSprite(bannerName);
		banner.x = banner.width * 0.25f;
		banner.y = -banner.height * 0.5f;
		AddStaticChild(banner);

        // The count is capped at 999, so at most three digits are shown.
        collected = collected > 999 ? 999 : collected;
        FLabel collectedText = new FLabel("Font", collected.ToString("#,##0"));
		collectedText.alpha = 0.8f;
		collectedText.scale = 0.7f;
		collectedText.x = banner.x - 2;
		collectedText.y = banner.y - 5;
		collectedText.rotation = 60;
		AddStaticChild(collectedText);

		// The text goes to the back first and the banner second, which leaves the banner rearmost
		// with the text just in front of it.
		collectedText.MoveToBack();
		banner.MoveToBack();
	}
	
	public void Show(float delay)
	{
		_delayTime = delay;
		_state = MedalStates.Delay;
		_progress = 0;
		
		_scaleSource = 3;
		// The current scale becomes the resting size. The medal starts at 3 and shrinks toward it.
		_scaleDest = scale;
		
		alpha = 0;
		scale = _scaleSource;
		
		ListenForUpdate(Update);

        if(_particleSystem == null)
        {
            _particleSystem = new ParticleSystems(32, 8);
        }
	}
	
	public void Sparkle()
	{
        if(_particleSystem == null)
        {
		    _particleSystem = new ParticleSystems(32, 8);
        }
		
		ParticleEmitter emitter = _particleSystem.AddParticleEmitter("Sparkle", _particleLayerTop);
		Effects.InitEmitter_Medal_Sparkle(emitter, Vector2.zero, _medal.width * 0.5f, _rank + 1);
		
		ListenForUpdate(Update);
	}
	
	public void Update()
	{
		switch(_state)
		{
			case MedalStates.Idle:
	
				break;
			
			case MedalStates.Delay:
				_progress += FiredUpMain.time;
				if(_progress >= _delayTime)
				{
	                // At three times the time rate, the drop that follows runs for about a third
	                // of a second.
	                SoundPlayer.instance.PlaySoundDelayed("Medal", 0.35f);
					_state = MedalStates.Dropping;
					_progress = 0;
				}	
				break;
			
			case MedalStates.Dropping:
				_progress += FiredUpMain.time * 3;
				
				// Alpha eases out, so it fades in quickly, while scale eases in, so the shrink
				// speeds up toward the end.
				alpha = NMMath.Lerp_ease(0, 1, _progress, EaseMethods.easeMethodOutCubic);
				scale = NMMath.Lerp_ease(_scaleSource, _scaleDest, _progress, EaseMethods.easeMethodInCubic);
				
				if(_progress >= 1)
				{
					_state = MedalStates.Done;
					_progress = 0;
					
					// Snapping to the exact end values covers the last frame, where progress can
					// pass 1.
					scale = _scaleDest;
					alpha = 1;

					ParticleEmitter emitter;
					emitter = _particleSystem.AddParticleEmitter("Rays", _particleLayerBottom);
					emitter.shader = FShader.Additive;
					Effects.InitEmitter_Medal_Halo_Blast(emitter, Vector2.zero, 1.2f);
					
					emitter = _particleSystem.AddParticleEmitter("Particle", _particleLayerBottom);
					emitter.shader = FShader.Additive;
					Effects.InitEmitter_Medal_Star_Blast(emitter, Vector2.zero, _medal.width * 0.75f);

					// Stores the resting position and the duration used by the Shake state.
					_orgX = x;
					_orgY = y;
					_shakeTime = 0.25f;
				}
				break;

			case MedalStates.Shake:
				_progress += FiredUpMain.time;

				if(_progress < _shakeTime)
				{
					// Each frame the medal jitters up to 2 units on each axis, and its stored
					// position is restored once the time runs out.
					x = _orgX + NMRandom.Range(-2f, 2f);
					y = _orgY + NMRandom.Range(-2f, 2f);
				}
				else
				{x = _orgX; y = _orgY;
					_state = MedalStates.Done;
					_progress = 0;
				}
				break;
			
			case MedalStates.Done:
	
				break;
		}
		
		// Particles keep updating after Done, so the bursts can finish playing.
		if(_particleSystem != null)
		{
			_particleSystem.Update(FiredUpMain.time, 0, 0);
		}
	}
	
	
	#region Getters/Setters
	
	public MedalStates state
	{
		get { return _state; }
	}

	public float progress
	{
		get { return _progress; }
	}

	#endregion
}

public enum MedalStates
{
	Idle,
	Delay,
	Dropping,
	Shake,
	Done
}
