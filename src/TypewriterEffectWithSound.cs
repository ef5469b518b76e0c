/*
 * Reveals a set of UI Text labels one character at a time with a typing sound, after an initial
 * delay. Awake hides the labels. Once delaySeconds have passed, Init stores each label's full
 * text, empties the label and shows it. Update then types the labels in order and disables the
 * component after the last one.
 */
using UnityEngine;
using UnityEngine.UI;

public class TypewriterEffectWithSound : MonoBehaviour
{
	[SerializeField]
	private Text[] labels;

	private string[] labelText;
	private int mOffset = 0;
	private float mNextChar = 0;
	private int index = 0;
	private float startTime;

	[SerializeField]
	private float delaySeconds = 1.0f;
	[SerializeField]
	private int charsPerSecond = 20;
	[SerializeField]
	private float pauseBetweenLabelsSeconds = 0.5f;
	[SerializeField]
	private Audio typingAudio;
	private bool isInitialized = false;

	private void Awake()
	{
		for( int i = 0; i < labels.Length; i++ )
		{
			labels[i].enabled = false;
		}
	}

	private void Start()
	{
		startTime = Time.time;
	}

	private void Init()
	{
		isInitialized = true;
		labelText = new string[labels.Length];
		for( int i = 0; i < labels.Length; i++ )
		{
			labelText[i] = labels[i].text;
			labels[i].text = string.Empty;
			labels[i].enabled = true;
		}
	}
	
	private void Update()
	{
		if( Time.time - startTime < delaySeconds )
		{
			return;
		}

		if( isInitialized == false )
		{
			Init();
		}

		if( index >= labels.Length )
		{
			enabled = false;
			return;
		}

		if( mOffset < labelText[index].Length )
		{
			if( mNextChar <= Time.time )
			{
				charsPerSecond = Mathf.Max( 1, charsPerSecond );
				float delay = 1.0f / charsPerSecond;

				char ch = labelText[index][mOffset];
				// At 20 characters per second each character waits 0.05 s, while '.', '!', '?' or
				// a newline waits four times as long, 0.2 s; charsPerSecond is first clamped to at
				// least 1.
				if( ch == '.' || ch == '\n' || ch == '!' || ch == '?' )
				{
					delay *= 4.0f;
				}
				mNextChar = Time.time + delay;

				labels[index].text = labelText[index].Substring( 0, ++mOffset );
				typingAudio.Play();
			}
		}
		else
		{
			++index;
			mOffset = 0;
			// The pause is added to the time the last character was due, which delays the next
			// label's first character.
			mNextChar += pauseBetweenLabelsSeconds;
		}
	}
}
