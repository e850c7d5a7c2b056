/*
 * Draws a combo count of up to three digits as sprites, with a label beside it showing the next
 * threshold to reach. SetComboCounter stores the count, works out how many digits it has, and
 * passes that digit count to CalcNumerCounter and CalcDemonCounter. Both use it to pick column
 * positions from the tables. Sprite names come from CheckSelectNumberPath, which reads
 * _nowDisplayCounter, so that field must be set before the digit sprites are chosen.
 */
using UnityEngine;

public class DRComboCounter : MonoBehaviour
{
	private const float DENOM_PLACEY = -10.0f;
	private const float SLASH_OFFSET_X = -20.0f;

	public Transform[] CountTrans;
	public UISprite [] CountSprites;
	public Transform SlashTrans;
	public Transform DemonTrans;
	public UILabel DemonLabel;

	private int _nowDisplayCounter;
	/// <summary>
	/// Indexed [digit slot, digitCount - 1], with slot 0 as the ones digit; for two digits the ones
	/// digit sits at x=15 and the tens digit at x=-15.
	/// </summary>
	private readonly float[ ,] NUMER_PLACEX = {{0.0f, 15.0f, 30.0f}, {0.0f, -15.0f, 0.0f}, {0.0f, 0.0f, -30.0f}};
	private readonly float[] DENOM_PLACEX = {45.0f, 57.0f, 72.0f};

	//=========================================================================

	public void SetComboCounter(int setCounter)
	{
		_nowDisplayCounter = setCounter;
		
		int place = 0;
		// Integer division picks the width: 345/100 gives 3 digits, 45/10 gives 2, and 0 gives 1.
		// Values of 1000 or more still use 3 slots, so only their last three digits show.
		if (0 < _nowDisplayCounter / 100)
		{
			place = 3;
		}
		else if (0 < _nowDisplayCounter / 10)
		{
			place = 2;
		}
		else
		{
			place = 1;
		}

		CalcNumerCounter(setCounter, place);
		CalcDemonCounter(setCounter, place);
	}
	
	private void CalcNumerCounter(int setCounter, int place)
	{
		for (int i = 0; i < place; ++i)
		{
			CountTrans[i].gameObject.SetActive(true);
			CountSprites[i].enabled = true;

			//配置決定
			CountTrans[i].localPosition = new Vector3(NUMER_PLACEX[i, place - 1], CountTrans[i].localPosition.y, CountTrans[i].localPosition.z);

			//値決定
			int number = 0;
			if (0 < i)
			{
				// Digit extraction for slot i: for 345 and i=1, 345 % 100 = 45 and 45 / 10 = 4;
				// for i=2, 345 % 1000 = 345 and 345 / 100 = 3.
				number = setCounter % (int)Mathf.Pow(10, i + 1);
				number /= (int)Mathf.Pow(10, i);
			}
			else
			{
				number = setCounter % 10;
			}
			CountSprites[i].spriteName = CheckSelectNumberPath(number);
		}

		// Hides the slots this count doesn't use, so CountTrans and CountSprites need three
		// entries each.
		for (int i = place; i < 3; ++i)
		{
			CountTrans[i].gameObject.SetActive(false);
			CountSprites[i].enabled = false;
		}
	}

	private void CalcDemonCounter(int setCounter, int place)
	{
		//配置計算
		DemonTrans.localPosition = new Vector3(DENOM_PLACEX[place - 1], DENOM_PLACEY, DemonTrans.localPosition.z);
		SlashTrans.localPosition = new Vector3(DENOM_PLACEX[place - 1] + SLASH_OFFSET_X, SlashTrans.localPosition.y, 0.0f);

		//PlanDに従って数値を決める
		if (80 <= setCounter)
		{
			DemonLabel.text = "100";
		}
		else if (60 <= setCounter)
		{
			DemonLabel.text = "80";
		}
		else if (40 <= setCounter)
		{
			DemonLabel.text = "60";
		}
		else if (20 <= setCounter)
		{
			DemonLabel.text = "40";
		}
		else
		{
			DemonLabel.text = "20";
		}
	}

	private string CheckSelectNumberPath(int count)
	{
		string path = "Battle_BokkoNum";
		// The sprite set depends on the whole counter, not the digit: a count of 7 gives
		// "Battle_BokkoNum_Simple7", while a count of 25 gives "Battle_BokkoNum2" for its tens
		// digit.
		if (_nowDisplayCounter <= 10)
		{
			path += "_Simple";
		}
 
		return path + count.ToString();
	}
}
