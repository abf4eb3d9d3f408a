using UnityEngine;

/// <summary>
/// UI文本工具-打字机
/// </summary>
[RequireComponent(typeof(UILabel))]
[AddComponentMenu("NGUI/Examples/Typewriter Effect")]
public class UITypeWriter : MonoBehaviour
{
	public int charsPerSecond = 40;

	/// <summary>
	/// Current label used to showText the target text.
	/// </summary>

	UILabel mLabel;
	/// <summary>
	/// Text that should be shown.
	/// </summary>

	string mText;

	/// <summary>
	/// Offset within the text.
	/// </summary>

	int mOffset;

	/// <summary>
	/// Time when the next character should appear.
	/// </summary>

	float mNextChar = 0f;

	/// <summary>
	/// Get the cached components.
	/// </summary>

	void Awake() { mLabel = GetComponent<UILabel>(); }

    void Update()
    {
        if (mText != null && mOffset < mText.Length)
        {
            // RealTime keeps typing while the game is paused or the time scale changes.
            if (mNextChar <= RealTime.time)
            {
                var charDelay = 1f / charsPerSecond;
                var c = mText[mOffset]; // 通过分段获取单一字符

                // 遇到以下字符时增加延迟时间：点号，换行，叹号，问号
                if (c == '.' || c == '\n' || c == '!' || c == '?') charDelay *= 4f;

                // If there is a symbol at this position, it should be skipped
                if (!NGUIText.ParseSymbol(mText, ref mOffset)) ++mOffset;

                // Schedule the next character
                mNextChar = RealTime.time + charDelay;

                // Append the new text
                mLabel.text = mText.Substring(0, mOffset);
            }
        }
        else ResetData();
    }

    public void SetText(string str)
    {
        if (string.IsNullOrEmpty(str))
        {
            ResetData();
            return;
        }

        // Setting the same text again does not restart the typing.
        if (str != mText)
        {
            mOffset = 0;
            mNextChar = 0f;
            mText = str;

            enabled = true;
        }
    }

    private void ResetData()
    {
        mOffset = 0;
        mNextChar = 0f;
        mText = string.Empty;
        enabled = false;
    }
}
