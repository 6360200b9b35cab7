using UnityEngine;
/*
	This class is meant to be overriden and extended by developers to create
	Pages to be placed in the PageController. 
*/

public class Page : FContainer
{
	public PageTypes 	type;

	/// <summary>
	/// Screen edges, with the origin at the center of the screen.
	/// </summary>
	protected float		_topY;
	protected float		_bottomY;

	/*
		The constructor takes the size of the screen and store it.
	*/
	public Page (PageTypes type) : base()
	{
		this.type = type;
		_topY = Futile.screen.halfHeight;
		_bottomY = -Futile.screen.halfHeight;
		// Registers HandleUpdate once per frame. Subclasses override it rather than registering
		// their own listener.
		ListenForUpdate(HandleUpdate);
	}
	/*
		Called when the page is destroyed
		definitively
	*/
	public virtual void Destroy()
	{
	}

	public virtual void Start()
	{
	}
	/*
		This function is called after the page
		is added into the stage.
		Use this function to start your animations.
	*/
	public virtual void Begin()
	{
	}
	/*
		This function is called on every frame.
		You are supposed to write the logic that makes
		the page work here.
	*/
	public virtual void HandleUpdate()
	{
	}

	public float topY
	{
		get {return _topY;}
	}

	public float bottomY
	{
		get {return _bottomY;}
	}
}

public enum PageTypes
{
	None,
	LoadingPage,
	GamePage
}
