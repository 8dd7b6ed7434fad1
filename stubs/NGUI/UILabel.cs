// Stand-in for NGUI (UILabel), with the game's addition SetLocalizationParameters: the text is a format filled by the parameters.
using System;
using UnityEngine;

public class UILabel : UIWidget
{
	[SerializeField] string mText = "";
	object[] mParams;

	// The text as set; setting it drops earlier parameters.
	public string text
	{
		get { return mText; }
		set
		{
			mText = value;
			mParams = null;
		}
	}

	// What the label shows: the text with the parameters put in, e.g. "{0}:{1:00}" and (3, 7) give "3:07".
	public string processedText
	{
		get
		{
			if (mParams == null || mText == null)
			{
				return mText;
			}
			try
			{
				return string.Format(mText, mParams);
			}
			catch (FormatException)
			{
				return mText;
			}
		}
	}

	// Keeps the text as the format, so the parameters can be set again each frame.
	public void SetLocalizationParameters(params object[] parameters)
	{
		mParams = parameters;
	}
}
