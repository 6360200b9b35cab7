/*
 * Shares text and a screenshot through the native Android share intent, driven by a per-frame
 * state machine. Share deletes any old screenshot and starts a half-second Delay, after which the
 * screenshot is captured and its file is polled for up to ten seconds. The share goes out with the
 * image, or without it on timeout. Posting waits one second, then Done hides the progress
 * indicator, returns to Idle and stops listening for updates.
 */
using UnityEngine;
using System.IO;

public class SocialManager_Android : SocialManager
{
	private static float _screenShotWaitTime = 10.0f;

 	public SocialManager_Android () : base()
	{
		_areSocialFeaturesAvailable = true;
	}
	
	public override void Share(string text)
	{
		string path = Path.Combine(Application.persistentDataPath, _screenshotName);
		
		// Deleting first means the later existence check only sees this capture.
		if (File.Exists(path)) File.Delete(path); // delete anything that might confuse us
		
		_text = text;
		_url = "https://play.google.com/store/apps/details?id=com.zalmevel.firedup";
		_state = SocialManagerStates.Delay;
		_progress = 0;
		CreateProgressIndicator(); 
	}
	
	public override void Update(float time)
	{
		switch (_state)
		{
			case SocialManagerStates.Delay:
			{
				_progress += time;
				if (_progress >= 0.5f)
				{
					Application.CaptureScreenshot(_screenshotName);
					ShowProgressIndicator();
					_state = SocialManagerStates.Waiting_For_Screenshot;
					_progress = 0;
				}
				break;
			}
			case SocialManagerStates.Waiting_For_Screenshot:
			{
				_progress += time;
				if (_progress > 0.5f)
				{
					string path = Path.Combine(Application.persistentDataPath, _screenshotName);
					if (File.Exists(path) || _progress >= _screenShotWaitTime)
					{
						if (_progress >= _screenShotWaitTime)
						{
							Prime31.EtceteraAndroid.shareWithNativeShareIntent(_text,"#firedup","Share", null);
						}
						else
						{
							Prime31.EtceteraAndroid.shareWithNativeShareIntent(_text,"#firedup","Share", path);
						}
						
						_state = SocialManagerStates.Posting;
						_progress = 0;
					}
				}
				break;
			}
			case SocialManagerStates.Posting:
			{
				_progress += time;
				if (_progress > 1.0f)
				{
					_state = SocialManagerStates.Done;
				}
				break;
			}			
			case SocialManagerStates.Done:
			{
				HideProgressIndicator(); 
				
				_state = SocialManagerStates.Idle;
				_progress = 0;
				RemoveListenForUpdate();
				break;
			}
		}
	}
	
	/// <summary>
	/// Either callback jumps to Done, so the next Update hides the indicator and stops updating.
	/// </summary>
	void SharingFinished(string activityType)
	{
		_state = SocialManagerStates.Done;
	}
	void SharingCancelled()
	{
		_state = SocialManagerStates.Done;
	}
}
