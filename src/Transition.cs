/*
 * Base for page transitions. It holds the outgoing and incoming pages and the stage the new page
 * joins, and adds elapsed time to progress, so progress reaches 1 after one second. Subclasses set
 * done.
 */
using UnityEngine;

public class Transition : FContainer
{
	protected float		_progress;
	protected bool		_done;

	protected Page		_fromPage;
	protected Page		_toPage;
	protected FStage	_addToStage;

	public Transition(Page fromPage, Page toPage)
	{
		_fromPage = fromPage;
		_toPage = toPage;
		_addToStage = Futile.stage;
	}

	public virtual void Update(float time)
	{
		_progress += 1.0f * time;
		alpha = Mathf.Lerp(0.0f, 1.0f, NMMath.C_curve(_progress));
	}

	public float progress
	{
		set { _progress = value; }
		get { return _progress; }
	}

	public Page pageFrom
	{
		get { return _fromPage; }
	}

	public FStage addToStage
	{
		set { _addToStage = value; }
		get { return _addToStage; }
	}

	public bool done
	{
		get { return _done; }
	}
}
