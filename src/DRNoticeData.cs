/*
 * One notice entry. SettingNoticeData fills in the date and message, lays them out downward, and
 * records the entry's height as a negative offset that the list uses to place the next entry.
 * Update keeps the x position at 0.
 */
using UnityEngine;
using System;
using DRData;

public class DRNoticeData : MonoBehaviour
{
	public UILabel RefDateLabel;
	public UILabel RefMessageLabel;
	public Transform RefMessageLabelTransform;
	public Transform RefUnderLineTransform;
	private float NoticeDataHeight;
	private Transform MyTransform = null;

	void Start()
	{
		MyTransform = gameObject.transform;
	}

	void Update()
	{
		if(MyTransform != null)
		{
			MyTransform.localPosition = new Vector3(0 , MyTransform.localPosition.y, MyTransform.localPosition.z);
		}
	}

	public void SettingNoticeData(DRDataMessage noticeData)
	{
		RefDateLabel.text = noticeData.DateRange.StartDate.ToString("yyyy/MM/dd");
		// Literal backslash-n sequences in the description are turned into real line breaks.
		RefMessageLabel.text = noticeData.Description.Replace(@"\n", "\n");
		NoticeDataHeight = 0f;
		NoticeDataHeight -= 35f;
		RefMessageLabelTransform.localPosition = new Vector3(-220, NoticeDataHeight, -20);
		// Offsets add up as negatives. A 100-pixel message gives -35 for the label, -155 for the
		// underline and -180 in total.
		NoticeDataHeight -= RefMessageLabel.height + 20f;
		RefUnderLineTransform.localPosition = new Vector3(0, NoticeDataHeight, -25);
		NoticeDataHeight -= 25f;
	}

	public float GetNoticeDataHeight()
	{
		return NoticeDataHeight;
	}
}
