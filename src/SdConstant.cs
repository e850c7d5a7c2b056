/*
 * Gathers sound constants: default, lowest and highest volume (0 to 1), pitch (0.25 to 3) and pan
 * (-1 to 1), fade, delay and stop timings, -1 as the invalid control ID, the folder for sound
 * parameters, the MP3 frame size of 1152 samples, and the kinds of control parameter.
 */
using UnityEngine;

/// <summary>
/// サウンド共通定数
/// </summary>
public static class SdConstant 
{
    //	AudioSource.volumeの初期値
    public const float DefaultVolume = 1.0f;

    //	AudioSource.volumeの最小値
    public const float MinVolume = 0.0f;

    //	AudioSource.volumeの最大値
    public const float MaxVolume = 1.0f;

    //	AudioSource.pitchの初期値
    public const float DefaultPitch = 1.0f;

    //	AudioSource.pitchの最小値
    public const float MinPitch = 0.25f;

    //	AudioSource.pitchの最大値
    public const float MaxPitch = 3.0f;

    //	AudioSource.panの初期値
    public const float DefaultPan = 0.0f;

    //	AudioSource.panの最小値
    public const float MinPan = -1.0f;

    //	AudioSource.panの最大値
    public const float MaxPan = 1.0f;

    //	PlayしてからPlayするまでの時間の初期値(ソースを作成したときに0.0になる)
    public const float DefaultDelay = 0.0f;

    //	無効なControlID
    public const int InvalidControlID = -1;

    //	サウンドパラメータ格納ディレクトリ
    public const string SoundParamPath = "Sound/Parameter/";

    //	BGMFadeOutのデフォルト時間
    public const float BGMFadeOutTime = 0.5f;

    //	BGMCrossFadeでフェードアウトの再生パーセント
    public const float BGMCrossFadePercent = 0.2f;

    //	Stopするときの最小待ち時間
    public const float StopWaitTime = 0.01f;

    //	1フレームあたりの最大サンプル数
    public const int MP3FrameSamples = 1152;

    //	再生中にSEを停止する場合のKeyOffタイム
    public const float SndFadeOutTime = 0.5f;

    //	SdSoundControlInfoパラメータの種類
    public enum ParamType
    {
        /// <summary>
        /// Volume, Pitch and Pan are 0, 1 and 2, so they index an array of Num, that is 3, entries.
        /// </summary>
        Volume = 0,	//	AudioSource.volume
        Pitch,		//	AudioSource.pitch
        Pan,		//	AudioSource.pan
        Num,		//	要素数
    };
}
