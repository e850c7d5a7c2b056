/*
 * Shows a player's damage or recovery as a row of digit sprites that pop in, settle and fade.
 * SetDamage folds each value into a pending total through Prepare and starts an animation if none
 * is running. Otherwise the total waits until the running Play coroutine ends and calls
 * StartAnimation again. IsActive marks a running animation, and IsDamage holds the sign of the
 * last value.
 */
using UnityEngine;
using System.Collections;

public class DRPlayerDamageLabel : MonoBehaviour {
	[SerializeField]
	private DamageLabel[] RefDamageLabel;

	private bool IsActive;
	private bool IsDamage;
	private int DamageNum;

	[SerializeField]
	private float RefSlideValue = 60f;

	[System.Serializable]
	public class DamageLabel{
		public UISprite RefSpriteObj;
		public TweenPosition RefTweenPosition;
		public TweenScale RefTweenScale;
		public TweenAlpha RefTweenAlpha;

		public bool IsEnd
		{
			get{ return !RefTweenPosition.enabled && !RefTweenScale.enabled; }
		}

		public void SetText(int digit, bool isDamage)
		{
			RefSpriteObj.spriteName = "Battle_WaveNum" + digit;
			RefSpriteObj.color = isDamage ? DRConstant.DamageColor : DRConstant.RecoverColor;
		}

		public void Play() { SetActive(true); }
		public void End()
		{
			RefTweenAlpha.enabled = true;
			RefTweenAlpha.ResetToBeginning();
			RefTweenAlpha.Play(true);
		}
		public void Off() { SetActive(false); }

		public void SetPosition( float posx )
		{
			Vector3 vec = RefSpriteObj.transform.localPosition;
			vec.x = posx;
			RefSpriteObj.transform.localPosition = vec;

			RefTweenPosition.from.x = posx;
			RefTweenPosition.to.x = posx;
		}

		private void SetActive(bool isActive)
		{
			NGUITools.SetActive(RefSpriteObj.gameObject, isActive);

			if(isActive){
				RefTweenPosition.ResetToBeginning();
				RefTweenScale.ResetToBeginning();

				RefTweenAlpha.ResetToBeginning();

				RefTweenPosition.enabled = true;
				RefTweenScale.enabled = true;
				RefTweenAlpha.enabled = false;

				RefTweenPosition.Play(true);
				RefTweenScale.Play(true);
			}
		}
	}


	void Start () {
		Reset();
	}

	void OnFinishScene()
	{
		StopAllCoroutines();
		Reset();
	}

	public void SetDamage( int damage )
	{
		Prepare(damage);

		if(!IsActive){ StartAnimation(); }
	}

	/// <summary>
	/// Values of the same sign add up, and a change of sign replaces the total. After 30 and then
	/// 20 damage the total is 50, and a following -10 replaces it with -10. The result is clamped
	/// to plus or minus MaxPlayerDamageValue.
	/// </summary>
	private void Prepare( int damage )
	{
		if(IsDamage)
		{
			if(damage > 0){ DamageNum += damage; }
			else{ DamageNum = damage; }
		}
		else
		{
			if( damage <= 0 ){ DamageNum += damage; }
			else{ DamageNum = damage; }
		}

		if(DamageNum > DRConstant.MaxPlayerDamageValue){ DamageNum = DRConstant.MaxPlayerDamageValue; }
		else if(DamageNum < -DRConstant.MaxPlayerDamageValue){ DamageNum = -DRConstant.MaxPlayerDamageValue; }

		IsDamage = ( damage > 0 );
	}

	private void StartAnimation()
	{
		IsActive = true;

		int amount = DamageNum;
		DamageNum = 0;

		Reset();

		// Recovery totals are held as negative numbers, so they are flipped to show a positive
		// number; the colour comes from IsDamage.
		if(!IsDamage){ amount = -amount; }

		int place = amount.ToString().Length;

		int[] nums = new int[ place ];
		nums[0] = amount%10;
		int val = amount;
		for(int i=1; i<place; ++i)
		{
			val = val / 10;

			nums[i] = val%10;
		}


		// Centres the row. With RefSlideValue 60 and three digits, labels 0, 1 and 2 sit at x 60,
		// 0 and -60, so the ones digit is rightmost. RefDamageLabel needs at least as many entries
		// as there are digits.
		float initPos = (place-1) * (RefSlideValue*0.5f);

		for(int i=0; i<place; ++i)
		{
			RefDamageLabel[i].SetText(nums[i], IsDamage);
			RefDamageLabel[i].SetPosition(initPos - i*RefSlideValue);
		}


		StartCoroutine("Play", place);
	}

	// 与ダメージ/被ダメージを0にする
	public void SetDamageNumZero()
	{
		DamageNum = 0;
	}

	private void Reset()
	{
		for(int i=0; i<RefDamageLabel.Length; ++i)
		{
			RefDamageLabel[i].Off();
		}
	}

	private IEnumerator Play( int place )
	{
		int localPlace = place;
		// Because the timer starts at 1, well above the 0.1 step, the first label appears on the
		// first frame and the rest follow frame by frame while that surplus lasts. Labels go from
		// the highest index, which is the leftmost digit, down to 0.
		float Timer = 1f;
		while(true)
		{
			Timer += Time.deltaTime;

			if(Timer >= 0.1f)
			{
				RefDamageLabel[localPlace-1].Play();

				Timer -= 0.1f;
				localPlace--;
				if(localPlace<=0){ break; }
			}

			yield return 0;
		}


		// 数字の運動が終わるまで待つ
		while(true)
		{
			bool IsEnd = true;
			for(int i=0; i<place; ++i)
			{
				if(!RefDamageLabel[i].IsEnd)
				{
					IsEnd = false;
					break;
				}
			}

			if(IsEnd){ break; }

			yield return 0;
		}
		
		yield return new WaitForSeconds(0.5f);


		// Fades out only if the animation is still active, then hides every label once the alpha
		// tween's duration has run down.
		if(IsActive)
		{
			for(int i=0; i<place; ++i)
			{
				RefDamageLabel[i].End();
			}

			float time = RefDamageLabel[0].RefTweenAlpha.duration;

			while(true)
			{
				if(!IsActive){ break; }

				time -= Time.deltaTime;
				
				if(time <= 0){
					Reset();
					break;
				}

				yield return 0;
			}
		}


		
		IsActive = false;
		// Values that arrived while the animation was playing start a new animation.
		if(DamageNum != 0){ StartAnimation(); }
	}

}
