/*
 * Shows the current and maximum wave numbers by switching each sprite to a name built from the
 * number; e.g. 3 selects "Battle_WaveNum3".
 */
using UnityEngine;

public class DRUIBattleWaveNum : MonoBehaviour
{

    public UISprite WaveNum;
    public UISprite WaveNumMax;

    public void SetWaveNum(int waveNum)
    {
        WaveNum.spriteName = "Battle_WaveNum" + waveNum.ToString();
    }

    public void SetWaveNumMax(int waveNumMax)
    {
        WaveNumMax.spriteName = "Battle_WaveNum" + waveNumMax.ToString();
    }
}
