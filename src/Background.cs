/*
 * Draws five drifting clouds in a container and tints the camera's clear colour for each level
 * variant. The constructor and Reset lay the clouds out in evenly spaced rows, and Update moves
 * each cloud right at its own speed and recycles any that leave the screen. Callers scroll the
 * whole set by changing offsetY.
 */
using UnityEngine;
using System.Collections.Generic;


public class Cloud : FSprite
{
	public int speedX;
	public float gameY;
	public Cloud() : base("Cloud_0")
	{
	}
}

public class Background : FContainer
{
	private FBicolorSprite _backgroundLeft;
	private FBicolorSprite _backgroundRight;
	public float offsetY = 0.0f;
	private float _backgroundModY;
	private Camera _camera;
	/// <summary>
	/// Each cloud keeps its unscrolled height in gameY, and offsetY is added to it every frame to
	/// place it.
	/// </summary>
	private List<Cloud> _clouds = new List<Cloud>();
	
	public Background(float borderWidth)
	{
		_camera = Futile.instance.camera;

		const int numClouds = 5;
		for(int i=0; i<numClouds; i++)
		{
			Cloud cloud = new Cloud();
			cloud.scale =  1.0f;
			cloud.x = NMRandom.Range(-Futile.screen.halfWidth, Futile.screen.halfWidth);			
			// Rows start at the bottom edge: with a screen height of 320, the clouds sit at gameY
			// -160, -96, -32, 32 and 96.
			cloud.gameY = -Futile.screen.halfHeight + i*(Futile.screen.height/numClouds);
			cloud.y = cloud.gameY + offsetY;
			cloud.speedX = 1+NMRandom.Int(3);
			
			_clouds.Add(cloud);
			AddChild(cloud);
		}
	}
	
	public void Reset(int subType)
	{
		offsetY = 0.0f;
		
		int i = 0;
		foreach(Cloud cloud in _clouds)
		{	
			cloud.x = NMRandom.Range(-Futile.screen.halfWidth, Futile.screen.halfWidth);			
			// The row spacing here is 5.0f, which matches numClouds in the constructor as long as
			// the list holds five clouds.
			cloud.gameY = -Futile.screen.halfHeight + i*(Futile.screen.height/5.0f);
			cloud.y = cloud.gameY + offsetY;
			cloud.speedX = 1+NMRandom.Int(3);
			cloud.SetElementByName("Cloud_"+subType);
			i++;
		}
		
		
		// Subtypes outside 0 to 3 keep the previous camera colour.
		switch(subType)
		{
			case 0:
				_camera.backgroundColor = RXColor.GetColorFromHex(0x80B0BE);
				break;
			case 1:
				_camera.backgroundColor = RXColor.GetColorFromHex(0x1F1E2D);
				break;
			case 2:
				_camera.backgroundColor = RXColor.GetColorFromHex(0xF3C2B0);
				break;
			case 3:
				_camera.backgroundColor = RXColor.GetColorFromHex(0xC5CBD9);
				break;
		}
	}
	
	public void Update(float time)
	{
		foreach(Cloud cloud in _clouds)
		{
			cloud.x += cloud.speedX*time;
			cloud.y = cloud.gameY + offsetY;
			
			// Once a cloud is wholly past the right edge, it wraps to just beyond the left edge.
			if(cloud.x - cloud.width*0.5f > Futile.screen.halfWidth)
				cloud.x = -Futile.screen.halfWidth - cloud.width*0.5f;
			
			// Once a cloud is wholly below the screen, gameY jumps up by the screen height plus
			// the cloud height so it re-enters from above; y catches up on the next Update.
			if(cloud.y + cloud.height*0.5f < -Futile.screen.halfHeight)
				cloud.gameY += Futile.screen.height + cloud.height;
		}
	}
}
