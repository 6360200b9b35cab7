using System;

/// <summary>
/// A table of handlers by event and state. States and events are ints from 0; handlers set the
/// next state themselves.
/// </summary>
public class StateMachine
{
	public int state;

	private Action[,] _handlers;

	public StateMachine(int nrOfStates, int nrOfEvents)
	{
		_handlers = new Action[nrOfEvents, nrOfStates];
	}

	public void AddEventHandler(int eventId, int stateId, Action handler)
	{
		_handlers[eventId, stateId] = handler;
	}

	/// <summary>
	/// Runs the handler for the event in the current state; an event with none there is ignored.
	/// </summary>
	public void HandleEvent(int eventId)
	{
		Action handler = _handlers[eventId, state];

		if (handler != null)
		{
			handler();
		}
	}
}
