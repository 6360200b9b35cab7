/*
 * One horizontal slice of a building, drawn as a single sprite whose element depends on the layer
 * type and subtype. Setup can be called again to reuse the same layer: it swaps the sprite element
 * and clears windows and scoreMarker.
 */
using UnityEngine;
using System.Collections.Generic;

public class Layer : FContainer
{
	public int layerNr;
	public LayerTypes layerType;
	public Bird bird;
	public ScoreMarker scoreMarker;
	public List<Window> windows = new List<Window>();
	private FSprite _background;
	
	public Layer()
	{
		
	}
	
	public void Setup(LayerTypes type, int subType)
	{
		layerType = type;
		
		windows.Clear();
		
		// This name is kept when the type matches no case.
		string elementName = "Pavement";	
		
		switch(type)
		{
			case LayerTypes.Road:
				elementName = "Building_Road";
				break;
				
			case LayerTypes.Pavement:
				elementName = "Building_Pavement_"+subType;
				break;
				
			case LayerTypes.Entrance:
				elementName = "Building_Entrance_"+subType;
				break;
				
			case LayerTypes.Brick:
				elementName = "Building_Brick_"+subType;
				break;
		}		
		
		// The sprite is created on the first Setup and only renamed after that, so width and
		// height need Setup to have run.
		if(_background == null)
		{
			_background = new FSprite(elementName);			
			AddChild(_background);
		}
		else
		{
			_background.SetElementByName(elementName);
		}
		
		scoreMarker = null;
	}
	
	public int width
	{
		// Truncates the sprite size to whole units.
		get{ return (int)_background.width; }
	}
	
	public int height
	{
		get{ return (int)_background.height; }
	}
}

// Bottom is the road the building starts on; Building relights no fires while it is the lowest layer.
public enum LayerTypes
{
	Road,
	Pavement,
	Entrance,
	Brick,
	Bottom = Road
}
