using UnityEngine;
using Xunit;

public class SavedDataTests
{
	// An entry whose data or check was changed, or which is no JSON at all, loads as nothing.
	[Fact]
	public void TamperedEntryIsRejected()
	{
		FreshDevice.Start();
		SavedData.Save("{\"coins\":5}", "Test");
		SavedData saved = SavedData.Load("Test");
		Assert.Equal("{\"coins\":5}", saved.decryptedData);

		saved.data = ObfuscateHelpers.Encode("{\"coins\":500}");
		saved.Save("Test");
		Assert.Null(SavedData.Load("Test"));

		SavedData.Save("{\"coins\":5}", "Test");
		saved = SavedData.Load("Test");
		saved.check = ObfuscateHelpers.CreateCheck(ObfuscateHelpers.Encode("{\"coins\":500}"));
		saved.Save("Test");
		Assert.Null(SavedData.Load("Test"));

		PlayerPrefs.SetString("Test", "{\"data\":");
		Assert.Null(SavedData.Load("Test"));
	}
}
