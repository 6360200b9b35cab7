using UnityEngine;
using System;
using JsonFx.Json;

public enum FreeGiftManagerStates
{
	WaitingForTime,
	WaitingForGift
}

/// <summary>
/// A free gift of coins becomes ready (WaitingForGift) a fixed time after the last one was opened,
/// measured on UnbiasedTime. Saved through SavedData like Settings.
/// </summary>
public class FreeGiftManager {

	private const string _key = "FreeGift";
	private const int _giftAmount = 25;
	private static readonly TimeSpan _timeBetweenGifts = TimeSpan.FromHours(6);
	static private FreeGiftManager _instance;

	public FreeGiftManagerStates state = FreeGiftManagerStates.WaitingForTime;
	public DateTime nextGiftTime = UnbiasedTime.Instance.Now() + _timeBetweenGifts;
	public int nrOfGiftsClaimed;
	public bool currentGiftHasBeenOffered;
	public bool timeHasBeenDisplayed;

	public FreeGiftManager ()
	{
	}

	/// <summary>
	/// Load replaces the static instance from saved data rather than filling this object.
	/// </summary>
	public void Load ()
	{
		SavedData data = SavedData.Load(_key);

		if(data != null) {
			try {
				_instance = JsonReader.Deserialize<FreeGiftManager>(data.decryptedData);
				return;
			}
			catch (System.Exception e) {
				Debug.Log(string.Empty + e);
			}
		}
		// The first wait starts now and is kept from here on.
		Reset();
	}
	public void Save()
	{
		SavedData.Save(this, _key);
	}
	public void Reset()
	{
		_instance = new FreeGiftManager();
		_instance.Save();
	}

	/// <summary>
	/// Called once per game over, before the gift is offered. A gift still ready from an earlier
	/// call has been offered then.
	/// </summary>
	public void Update()
	{
		if(UnbiasedTime.Instance.Now() < nextGiftTime) {
			return;
		}
		if(state == FreeGiftManagerStates.WaitingForGift) {
			currentGiftHasBeenOffered = true;
		} else {
			state = FreeGiftManagerStates.WaitingForGift;
			currentGiftHasBeenOffered = false;
		}
	}

	/// <summary>
	/// The time left to the next gift is shown once per wait.
	/// </summary>
	public bool ShouldTimeBeDisplayed()
	{
		return state == FreeGiftManagerStates.WaitingForTime && !timeHasBeenDisplayed;
	}

	public void TimeDisplayed()
	{
		timeHasBeenDisplayed = true;
	}

	public TimeSpan GetTimeToNextGift()
	{
		TimeSpan timeLeft = nextGiftTime - UnbiasedTime.Instance.Now();
		return timeLeft < TimeSpan.Zero ? TimeSpan.Zero : timeLeft;
	}

	public int GetGiftAmount()
	{
		return _giftAmount;
	}

	public void GiftOpened()
	{
		nrOfGiftsClaimed++;
		state = FreeGiftManagerStates.WaitingForTime;
		nextGiftTime = UnbiasedTime.Instance.Now() + _timeBetweenGifts;
		currentGiftHasBeenOffered = false;
		timeHasBeenDisplayed = false;
		Save();
	}

	/// <summary>
	/// No reminder is ever scheduled or cleared, and a request for permission switches
	/// Settings.remindersOn back off.
	/// </summary>
	public void SetupNotifications()
	{
	}

	public void ClearNotifications()
	{
	}

	public void AskForNotificationPermission()
	{
		Settings.instance.remindersOn = false;
	}

	/// <summary>
	/// Returns a fresh, unsaved wait until Load has run.
	/// </summary>
	static public FreeGiftManager instance
	{
		get {
			if (_instance == null)
			{
				_instance = new FreeGiftManager();
			}
			return _instance;
		}
	}
}
