/*
 * Checks the free gift's timer on a device with nothing saved, moving the device clock forward
 * through Engine.deviceClockOffset instead of waiting, and checks that a claimed gift survives a
 * reload.
 */
using System;
using UnityEngine;
using Xunit;

public class FreeGiftTests
{
	// Not ready before the wait, ready after it; opening it counts it, restarts the wait and is
	// kept between runs.
	[Fact]
	public void GiftWaitsThenIsClaimed()
	{
		FreshDevice.Start();
		FreeGiftManager.instance.Load();
		FreeGiftManager gift = FreeGiftManager.instance;
		TimeSpan wait = gift.GetTimeToNextGift();
		Assert.True(wait > TimeSpan.FromMinutes(1));
		Assert.True(gift.ShouldTimeBeDisplayed());
		gift.TimeDisplayed();
		Assert.False(gift.ShouldTimeBeDisplayed());

		// A minute short of the wait and, next, a minute past it, so neither check sits on the
		// exact boundary.
		Engine.deviceClockOffset = wait - TimeSpan.FromMinutes(1);
		gift.Update();
		Assert.Equal(FreeGiftManagerStates.WaitingForTime, gift.state);

		Engine.deviceClockOffset = wait + TimeSpan.FromMinutes(1);
		gift.Update();
		Assert.Equal(FreeGiftManagerStates.WaitingForGift, gift.state);
		Assert.False(gift.currentGiftHasBeenOffered);
		// The gift is marked as offered on the Update after the one that changed the state, not on
		// the same one.
		gift.Update();
		Assert.True(gift.currentGiftHasBeenOffered);

		gift.GiftOpened();
		Assert.Equal(1, gift.nrOfGiftsClaimed);
		Assert.True(gift.ShouldTimeBeDisplayed());
		gift.Update();
		Assert.Equal(FreeGiftManagerStates.WaitingForTime, gift.state);

		// Reloading reads back what GiftOpened saved, so both the count and the waiting state must
		// come through.
		FreeGiftManager.instance.Load();
		Assert.Equal(1, FreeGiftManager.instance.nrOfGiftsClaimed);
		Assert.Equal(FreeGiftManagerStates.WaitingForTime, FreeGiftManager.instance.state);
	}
}
