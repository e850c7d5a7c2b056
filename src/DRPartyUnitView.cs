/*
 * Lays out the unit icons symmetrically around x 0 on Start, and fills them with party members,
 * placing the helper in icon 5.
 */
using UnityEngine;
using System.Collections.Generic;
using DRData;

public class DRPartyUnitView : MonoBehaviour {

    [SerializeField]
    List<DRUnitIconData> _icons;

    /// <summary> サポート枠の並びの位置調整数 </summary>
    [SerializeField]
    int _iconInterval = 10;
    
    void Start() 
    {
        SetIconIntervals();
    }

    /// <summary>
    /// アイコンの間隔を設定：
    /// </summary>
    void SetIconIntervals()
    {
        // Every offset uses the first icon's width.
        float width = _icons[0].width;
        int onceNum = 3;

        for (int i = 0; i < _icons.Count; i++)
        {
            int tmp = i;
            if (i >= onceNum)
            {
                tmp = i - onceNum + 1;
            }
            else
            {
                tmp = onceNum - i;
            }

            // アイコンの間隔を決定
            float posX = (width * tmp) - (width / 2f) + ((tmp - 1) * _iconInterval) + (_iconInterval / 2);

            if (i < onceNum)
            {
                posX *= -1;
            }

            var tmpPos = _icons[i].transform.localPosition;
            tmpPos.x = posX;
            _icons[i].transform.localPosition = tmpPos;
        }
        
    }

    /// <summary>
    /// データのセット：
    /// </summary>
    /// <param name="units">パーティメンバー</param>
    /// <param name="helper">ヘルパーハンタ</param>
    public void SetData(List<DRDataPlayerUnitInstance> units, DRDataPlayerUnitInstance helper)
    {
        for (int i = 0; i < units.Count; i++)
        {
            _icons[i].SetUpUnitData(units[i]);
        }

        // The helper always goes into icon 5, whatever the member count.
        _icons[5].SetUpUnitData(helper);
    }
}
