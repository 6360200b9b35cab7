using UnityEngine;

public static class Effects
{
	/// <summary>
	/// A dialog's title: big text in the header colour with a shadow.
	/// </summary>
	public static FLabelShadow CreateHeader(string text)
	{
		FLabelShadow label = new FLabelShadow("Font_Big", text);
		label.color = Defines.HEADER_TEXT_COLOR;
		return label;
	}

	/// <summary>
	/// A button on elementName with a text label, stretched to fit the text but never narrower
	/// than the element.
	/// </summary>
	public static FButtonScale CreateBigButton(string elementName, string text)
	{
		FButtonScale button = new FButtonScale(elementName, 10f);
		button.AddLabel("Font", text, Defines.BUTTON_TEXT_COLOR);
		button.UpdateWidth(Mathf.Max(button.sprite.width, button.label.textRect.width + Defines.GUI_SPACING * 6f));
		return button;
	}

	/// <summary>
	/// Scales a label or spacer down so that it is at most width wide; never scales it up.
	/// </summary>
	public static void ScaleToFitWidth(FNode node, float width)
	{
		float nodeWidth = FSpacer.GetLocalRect(node).width * node.scale;

		if (nodeWidth > width)
		{
			node.scale *= width / nodeWidth;
		}
	}

	/// <summary>
	/// Sparkles that keep twinkling over the medal until it goes: more of them for a higher rank.
	/// </summary>
	public static void InitEmitter_Medal_Sparkle(ParticleEmitter e, Vector2 position, float radius, int amount)
	{
		InitEmitter(e, position, 3 * amount, -1, 0.8f);
		e.sourcePositionVariance = new Vector2(radius * 0.7f, radius * 0.7f);
		e.particleLifespanVariance = 0.3f;
		e.startParticleSize = 0.8f;
		e.startParticleSizeVariance = 0.3f;
		e.particleSizeEaseMethod = EaseMethods.easeMethodInCubic;
		e.rotationEnd = 180;
		e.rotationEndVariance = 90;
	}

	/// <summary>
	/// One ray burst that grows to scale while it turns and fades.
	/// </summary>
	public static void InitEmitter_Medal_Halo_Blast(ParticleEmitter e, Vector2 position, float scale)
	{
		InitEmitter(e, position, 1, 0.01f, 1.2f);
		e.startParticleSize = scale * 0.5f;
		e.finishParticleSize = scale;
		e.particleSizeEaseMethod = EaseMethods.easeMethodOutCubic;
		e.startColor = new Color(1, 0.95f, 0.6f, 1);
		e.finishColor = new Color(1, 0.95f, 0.6f, 0);
		e.rotationEnd = 90;
	}

	/// <summary>
	/// Stars thrown out all round from the rim of a circle of radius.
	/// </summary>
	public static void InitEmitter_Medal_Star_Blast(ParticleEmitter e, Vector2 position, float radius)
	{
		InitStarBlast(e, position, radius, 16, 0.7f);
	}

	public static void InitEmitter_Coin_Collected_Star_Blast(ParticleEmitter e, Vector2 position, float radius)
	{
		InitStarBlast(e, position, radius, 12, 0.4f);
	}

	/// <summary>
	/// Stars rising from the whole width of the score line, spread height up or down.
	/// </summary>
	public static void InitEmitter_Line_Star_Blast(ParticleEmitter e, Vector2 position, float height)
	{
		InitEmitter(e, position, 40, 0.1f, 0.6f);
		e.sourcePositionVariance = new Vector2(Futile.screen.halfWidth, height);
		e.angle = 90;
		e.angleVariance = 30;
		e.speed = 40;
		e.speedVariance = 20;
		e.startColor = Defines.TEXT_HIGHSCORE_COLOR;
		e.finishColor = new Color(1, 1, 1, 0);
		e.rotationEnd = 180;
	}

	private static void InitStarBlast(ParticleEmitter e, Vector2 position, float radius, int amount, float lifespan)
	{
		InitEmitter(e, position, amount, 0.1f, lifespan);
		e.spawnType = EmitterSpawnTypes.Circle;
		e.sourceRadius = radius * 0.5f;
		e.speed = radius * 1.5f;
		e.speedVariance = radius * 0.5f;
		e.particleLifespanVariance = lifespan * 0.3f;
		e.startParticleSizeVariance = 0.3f;
		e.startColor = new Color(1, 0.95f, 0.5f, 1);
		e.finishColor = new Color(1, 0.5f, 0.2f, 0);
		e.rotationEnd = 360;
		e.rotationEndVariance = 180;
	}

	/// <summary>
	/// Pooled emitters keep their last settings, so every one used here starts from these: amount
	/// particles spread over duration seconds (-1: until killed), each living lifespan seconds,
	/// linear, from position in every direction without moving, white fading out, size 1 to 0.
	/// </summary>
	private static void InitEmitter(ParticleEmitter e, Vector2 position, int amount, float duration, float lifespan)
	{
		e.emitterType = ParticleTypes.Linear;
		e.spawnType = EmitterSpawnTypes.Point;
		e.colorTypes = ParticleColorTypes.RGB;
		e.maxParticles = amount;
		e.duration = duration;
		e.emissionRate = duration > 0 ? amount / duration : amount / lifespan;
		e.emitCounter = 0;
		e.elapsedTime = 0;
		e.sourcePosition = position;
		e.sourcePositionVariance = Vector2.zero;
		e.sourceRadius = 0;
		e.angle = 0;
		e.angleVariance = 180;
		e.speed = 0;
		e.speedVariance = 0;
		e.moveEaseMethod = EaseMethods.easeMethodOutCubic;
		e.particleLifespan = lifespan;
		e.particleLifespanVariance = 0;
		e.startParticleSize = 1;
		e.startParticleSizeVariance = 0;
		e.finishParticleSize = 0;
		e.finishParticleSizeVariance = 0;
		e.particleSizeEaseMethod = EaseMethods.easeMethodLinear;
		e.startColor = Color.white;
		e.startColorVariance = new Color(0, 0, 0, 0);
		e.finishColor = new Color(1, 1, 1, 0);
		e.finishColorVariance = new Color(0, 0, 0, 0);
		e.colorEaseMethod = EaseMethods.easeMethodLinear;
		e.fadeParticlesIn = false;
		e.rotationStart = 0;
		e.rotationStartVariance = 0;
		e.rotationEnd = 0;
		e.rotationEndVariance = 0;
		e.rotationEaseMethod = EaseMethods.easeMethodLinear;
	}
}
