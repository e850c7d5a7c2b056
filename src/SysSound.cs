/*
 * Loads cue, bus, effect and bank tables from Resources in Awake, gives the banks to LoadManager
 * and builds a persistent root object with a pool of reusable static children. playCue checks play
 * limits and BGM rules, picks or creates a parent object, adds one AudioSource per cue file plus
 * bus filters, and registers a ControlBlock. Each Update advances loading, steps the fades in
 * m_FadeInfo and moves every control block through its states until Stopped, when its object is
 * destroyed or returned to the pool. Bus, master and category volumes multiply into each source
 * every frame, and ducking lowers buses through the same fades. Awake must run before any play
 * call.
 */
using UnityEngine;
using System.IO;
using System.Collections;
using System.Collections.Generic;

using System;

using System.Linq;

/// <summary>
/// SysSound
/// サウンド管理クラス
/// </summary>
public class SysSound : MonoBehaviour
{
	/// <summary>
	/// サウンドルート用オブジェクト定義名
	/// </summary>
	const string SoundRootObjectName = "SoundObjects";

	/// <summary>
	/// 静的オブジェクトの定義名デフォルト値/// 通常は退避場所として使用される。
	/// </summary>
	const string DefaultStaticObjectName = " * not attached * ";

	/// <summary>
	/// 静的オブジェクト数
	/// </summary>
	const int StaticObjectMax = 8;

	public const string DefaultButtonSE = "SE_Cmn_Button_Default";

	/// <summary>
	/// BGM常時停止時フェード時間タイプ
	/// </summary>
	const FadeTimeType DefaultBGMFadeOutTimeType = FadeTimeType.Short;

	/// <summary>
	/// Parent of every sound object, both the pooled static slots and the per-play dynamic objects.
	/// It is a child of this component's transform and is kept across scene loads.
	/// </summary>
	GameObject m_SoundRootObject;		// サウンドルート用オブジェクト

	/// <summary>
	/// Pool of StaticObjectMax reusable parents for buses flagged as static. A slot counts as free
	/// only while it has no AudioSource, which is why destroySoundObject strips the sources instead
	/// of destroying the object.
	/// </summary>
	GameObject[] m_StaticObject = new GameObject[StaticObjectMax];		// 静的オブジェクト

	/// <summary>
	/// Maps a cue label to its index in m_Cue and is filled in Awake. playCue looks labels up here,
	/// so a label missing from this table can never be played; suffixed labels are looked up by
	/// their part up to and including the marker.
	/// </summary>
	Hashtable m_SoundParamIndexTable = new Hashtable();	// キューラベル毎のキューパラメータのインデックスを保持するテーブル

	/// <summary>
	/// Per-category volume multipliers indexed by (int)SoundParam.Bus.Category. They start at 1 and
	/// are multiplied into a source's volume unless its output bus belongs to the Master category.
	/// </summary>
	float[] m_CategoryVolume = new float[3];			// カテゴリ毎の音量設定データ

	/// <summary>
	/// Runtime state of each bus, index-aligned with m_BusParam so one bus number addresses both.
	/// Fades and ducking change m_Volume here, while GetBus keeps returning the configured values
	/// that the restore paths copy back.
	/// </summary>
	List<Bus> m_Bus = new List<Bus>();					// バスの情報/0はマスタ用

	/// <summary>
	/// Seconds indexed by (int)FadeTimeType, so None gives 0, Short 0.5, Middle 1 and Long 1.5. For
	/// example, Stop(label, FadeTimeType.Middle) passes 1 second to stopCue.
	/// </summary>
	float[] FadeTime = { 0f, 0.5f, 1f, 1.5f };				// フェードにかかる秒数テーブル。列挙体 FadeTimeType に対応

	/// <summary>
	/// Active fades on control-block parameters or bus volumes. updateFade walks it from the end so
	/// that entries can be removed in the same pass.
	/// </summary>
	List<Fade> m_FadeInfo = new List<Fade>();				// フェード情報

	/// <summary>
	/// One ducking record per bus, indexed by bus number; Awake adds one per loaded bus row.
	/// </summary>
	List<Ducking> m_DuckingInfo = new List<Ducking>();		// ダッキング情報

	/// <summary>
	/// Sized to the line count of param_cue, so a blank line leaves a null entry at its index.
	/// </summary>
	SoundParam.Cue[] m_Cue;				// キューパラメータ
	int m_CueNum;						// キューの数

	SoundParam.Bus[] m_BusParam;		// バスパラメータ
	int m_BusParamNum;					// バスの数

	SoundParam.FX.Reverb[] m_Reverb;	// リバーブパラメータ
	int m_ReverbNum;					// リバーブの数

	SoundParam.FX.Chorus[] m_Chorus;	// コーラスパラメータ
	/// <summary>
	/// Replaced by the chorus file's line count when that file loads.
	/// </summary>
	int m_ChorusNum = 1;			// コーラスの数

	SoundParam.FX.Echo[]      m_Echo;			// エコーパラメータ
	int m_EchoNum;						// エコーの数

	SoundParam.FX.Distortion[] m_Distortion;	// ディストーションパラメータ
	int m_DistortionNum;						// ディストーションの数

	SoundParam.FX.EQ[] m_EQ;			// EQパラメータ
	int m_EQNum;						// EQの数

	/// <summary>
	/// BGM category volume saved by SetActiveGodSkill(true) and written back by
	/// SetActiveGodSkill(false).
	/// </summary>
	float m_TempBGMVol;

	// 遅延再生待ちのAudioSourceと、その待ちを識別する番号
	static Dictionary<AudioSource, int> m_PendingPlayID = new Dictionary<AudioSource, int>();
	/// <summary>
	/// Static counter that gives each delayed start a fresh ID. When a second delayed start is
	/// scheduled on the same AudioSource, the new ID overwrites the old one in m_PendingPlayID, so
	/// the earlier coroutine finds a mismatch and exits without playing.
	/// </summary>
	static int m_PendingPlayCount = 0;

	// 各AudioSourceを保持するGameObjectのレイヤー定義
	enum LayerType : int
	{
		/// <summary>
		/// Written to GameObject.layer by getParentObject; destroySoundObject reads the layer back
		/// to decide between stripping a pooled object and destroying it.
		/// </summary>
		DynamicObject = 0,	// PlaySEのたびにインスタンス生成したものを割り当てる
		StaticObject,		// 静的オブジェクトのレイヤ
		Num,
	};

	/// <summary>
	/// Program override for effect bypass in playCue; a bypass already set on the output bus takes
	/// precedence over all three values.
	/// </summary>
	enum BypassFXType
	{
		UseDefaultSetting,	// CueのDefaultSetting
		ForceOn,			// 強制的にBypass = ON
		ForceOff,			// 強制的にBypass = OFF
	};

	/// <summary>
	/// フェード時間タイプ
	/// </summary>
	public enum FadeTimeType : byte
	{
		None,		// フェード無し
		Short,		// 短
		Middle,		// 中
		Long,		// 長
	};

	/// <summary>
	/// Outcome of isPlayable. playCue returns -1 for NotPlay, NotPlayResume and NotPlayBGM, adds a
	/// 0.4 s pre-delay for PlayStop, and starts at once for Play and PlayStopNoWait.
	/// </summary>
	enum IsPlayableResult
	{
		Play,			// 新たな再生を行う
		PlayStopNoWait,	// 既存の再生を停止して待ち無し新たな再生を行う
		PlayStop,		// 既存の再生を停止して新たな再生を行う
		NotPlay,		// 新たな再生を行わない
		NotPlayResume,	// BGMを行わずに、停止中のBGMを再開させる
		NotPlayBGM,		// BGM以外の再生を行わない
	};

	//-----------------------------------------------------
	/// <summary>
	/// MonoBehaviour関連
	/// </summary>
	//-----------------------------------------------------
	void Awake()
	{
		// パラメータ読み込み
		SoundBank[] banks = null;
		// Filled by loadBankParam from the header row of bank.csv; LoadManager.Init needs the
		// banks and both counts.
		int refBundleBankNum = 0;
		int refAssetBundleBankNum = 0;
		// Must run first: every later step in Awake reads the tables it fills, including
		// m_BusParamNum and m_CueNum.
		loadParam(ref banks, ref refBundleBankNum, ref refAssetBundleBankNum);

		// バンク初期化
		LoadManager.Init(banks, refBundleBankNum, refAssetBundleBankNum);

		// コントロールブロック初期化
		ControlBlockManager.Init();

		// サウンドルートオブジェクト作成
		m_SoundRootObject = new GameObject(SoundRootObjectName);
		// Sound objects live under this root, so parenting it here and marking it for
		// DontDestroyOnLoad keeps running sounds alive across scene changes.
		if (m_SoundRootObject != null) {
			m_SoundRootObject.transform.parent = transform;
			DontDestroyOnLoad(m_SoundRootObject);
		}

		// 静的オブジェクト作成
		for (int i = 0; i < StaticObjectMax; ++i) {
			// The placeholder name marks a free slot; getParentObject renames a slot to the cue
			// label when it is taken.
			m_StaticObject[i] = new GameObject(DefaultStaticObjectName);		// 名前はなんでもよい
			if (m_StaticObject[i] != null) {
				m_StaticObject[i].transform.parent = m_SoundRootObject.transform;
				DontDestroyOnLoad(m_StaticObject[i]);
			}
		}

		// カテゴリーの音量を1.0fで初期化
		for (int i = 0; i < 3; ++i)
		{
			// Every category starts at full volume; startApp later replaces BGM and SE with the
			// values saved in player prefs.
			m_CategoryVolume[i] = 1.0f;
		}

		// バス情報の初期化
		for (int i = 0; i < m_BusParamNum; ++i)
		{
			// Copies the configured values into a runtime Bus; mute and bypass start false. Adding
			// in row order keeps m_Bus[i] aligned with m_BusParam[i].
			SoundParam.Bus bus = GetBus(i);
			m_Bus.Add(	new Bus(
							bus.m_Volume,
							bus.m_Pitch,
							bus.m_FXType,
							bus.m_FXID,
							bus.m_Category,
							false,
							false));
		}

		// バス毎のダッキング情報を初期化
		for (int i=0; i<m_BusParamNum; ++i)
		{
			// One Ducking record per bus so startDucking can index it by the cue's target bus
			// number.
			m_DuckingInfo.Add(new Ducking());
		}
		
		// キュー名とキューパラメータのインデックスを対応させる Hashtable 初期化
		for (int i = 0; i < m_CueNum; ++i) {
			SoundParam.Cue cue = m_Cue[i];
			// Hashtable.Add throws ArgumentException on a repeated key, so two cue rows with the
			// same label stop Awake here.
			m_SoundParamIndexTable.Add(cue.m_Label, i);
		}
	}

	/// <summary>
	/// Runs after Awake, once the tables and category volumes exist, so startApp can apply saved
	/// volumes on top of them.
	/// </summary>
	void Start()
	{
		startApp();
	}

	/// <summary>
	/// Order matters within a frame: fades change block parameters and bus volumes first, then
	/// updateControlBlock copies those values into the AudioSources, so each fade step is heard in
	/// the frame it is computed.
	/// </summary>
	void Update()
	{
		// 非同期読込の更新
		LoadManager.UpdateLoad();

		// フェードをアップデート
		updateFade();

		// コントロールブロックをアップデート
		updateControlBlock();

		// Appアップデート
		updateApp();
	}

	//-----------------------------------------------------
	/// <summary>
	/// アクセッサ
	/// </summary>
	//-----------------------------------------------------
	/// <summary>
	/// バスパラメータの取得
	/// </summary>
	/// <param name="Index">バスのインデックス（全バスパラメータの要素番号）</param>
	/// <returns>当該インデックスのバスパラメータ</returns>
	public SoundParam.Bus GetBus(int Index) {
		// Returns null for an out-of-range index instead of throwing; callers that dereference the
		// result without a check rely on the bus number being valid.
		if ((Index < 0) || (Index >= m_BusParamNum)) {
			return null;
		}
		return m_BusParam[Index];
	}

	/// <summary>
	/// リバーブパラメータの取得
	/// </summary>
	/// <param name="Index">リバーブのインデックス（全リバーブパラメータの要素番号）</param>
	/// <returns>当該インデックスのリバーブパラメータ</returns>
	public SoundParam.FX.Reverb GetReverb(int Index) {
		if ((Index < 0) || (Index >= m_ReverbNum)) {
			return null;
		}
		return m_Reverb[Index];
	}

	/// <summary>
	/// コーラスパラメータの取得
	/// </summary>
	/// <param name="Index">コーラスのインデックス（全コーラスパラメータの要素番号）</param>
	/// <returns>当該インデックスのコーラスパラメータ</returns>
	public SoundParam.FX.Chorus GetChorus(int Index) {
		// Also returns null while no chorus table has been loaded, since the count field starts at
		// 1 before any file sets it.
		if ((Index < 0) || (Index >= m_ChorusNum) || (m_Chorus == null)) {
			return null;
		}
		return m_Chorus[Index];
	}

	/// <summary>
	/// エコーパラメータの取得
	/// </summary>
	/// <param name="Index">エコーのインデックス（全エコーパラメータの要素番号）</param>
	/// <returns>当該インデックスのエコーパラメータ</returns>
	public SoundParam.FX.Echo GetEcho(int Index) {
		if ((Index < 0) || (Index >= m_EchoNum)) {
			return null;
		}
		return m_Echo[Index];
	}

	/// <summary>
	/// ディストーションパラメータの取得
	/// </summary>
	/// <param name="Index">ディストーションのインデックス（全ディストーションパラメータの要素番号）</param>
	/// <returns>当該インデックスのディストーションパラメータ</returns>
	public SoundParam.FX.Distortion GetDistortion(int Index) {
		if ((Index < 0) || (Index >= m_DistortionNum)) {
			return null;
		}
		return m_Distortion[Index];
	}

	/// <summary>
	/// EQパラメータの取得
	/// </summary>
	/// <param name="Index">EQのインデックス（全EQパラメータの要素番号）</param>
	/// <returns>当該インデックスのEQパラメータ</returns>
	public SoundParam.FX.EQ GetEQ(int Index) {
		if ((Index < 0) || (Index >= m_EQNum)) {
			return null;
		}
		return m_EQ[Index];
	}

	//-----------------------------------------------------
	/// <summary>
	/// private
	/// </summary>
	//-----------------------------------------------------
	/// <summary>
	/// 公開するパラメータのロード
	/// </summary>
	void loadParam(ref SoundBank[] refBanks, ref int refBundleBankNum, ref int refAssetBundleBankNum)
	{
		// Paths are relative to a Resources folder and have no extension, as Resources.Load
		// expects. Each loader returns false for a missing or empty file and leaves its table
		// unset.
		const string pathBase = "Sound/Parameter/";
		loadCueParam(Path.Combine(pathBase, "param_cue")) ;
		loadBusParam(Path.Combine(pathBase, "param_bus")) ;
		loadFXParam(Path.Combine(pathBase, "param_fx_reverb"), SoundParam.FX.Type.Reverb) ;
		loadFXParam(Path.Combine(pathBase, "param_fx_chorus"), SoundParam.FX.Type.Chorus) ;
		loadFXParam(Path.Combine(pathBase, "param_fx_echo"), SoundParam.FX.Type.Echo) ;
		loadFXParam(Path.Combine(pathBase, "param_fx_distortion"), SoundParam.FX.Type.Distortion) ;
		loadFXParam(Path.Combine(pathBase, "param_fx_eq"), SoundParam.FX.Type.EQ) ;
		// Runs last and fills the ref arguments that Awake passes on to LoadManager.Init.
		loadBankParam(Path.Combine(pathBase, "bank"), ref refBanks, ref refBundleBankNum, ref refAssetBundleBankNum);
	}

	/// <summary>
	/// キューパラメータ(param_cue.csv)のロード
	/// </summary>
	/// <returns>ロードの成否(true=成功, false=失敗)</returns>
	private bool loadCueParam(string path)
	{
		// readTextAsset returns an empty string for a missing asset, so a Length of zero means the
		// file is absent or empty.
		string text = readTextAsset(path);

		if (text.Length == 0) {
			return false;
		}

		// Stripping carriage returns first lets files with Windows line endings split cleanly on
		// line feeds.
		string[] lines = text.Replace("\r", string.Empty).Split('\n');

		// The array and count use every line including blanks; a blank line is skipped below and
		// leaves a null entry, so indices match file line numbers.
		m_Cue = new SoundParam.Cue[lines.Length];
		m_CueNum = lines.Length;
		for (int i = 0; i < m_CueNum; ++i) {
			if (string.IsNullOrEmpty(lines[i])){
				continue;
			}

			// Row layout: label, file count, that many file names, then fixed fields from index
			// fileNum+2. With a file count of 2, the row "A,2,x,y,..." puts the files at elements
			// 2 and 3 and playMode at element 4. A row with fewer than fileNum+27 cells throws
			// IndexOutOfRangeException.
			string[] elements = lines[i].Split(',');

			string label;
			label = elements[0];

			byte fileNum;
			// TryParse always assigns its out argument, so a cell that fails to parse yields 0 or
			// false and the row is still stored with that value.
			if (!byte.TryParse(elements[1], out fileNum)) {
			}

			// An unparsable file count is 0, which gives an empty file list and puts playMode at
			// element 2.
			string[] files = new string[fileNum];
			for (int j = 0; j < fileNum; ++j) {
				files[j] = elements[j + 2];
			}

			int playMode;
			if (!int.TryParse(elements[fileNum+2], out playMode)) {
			}

			byte loop;
			if (!byte.TryParse(elements[fileNum+3], out loop)) {
			}

			bool pause;
			if (!bool.TryParse(elements[fileNum+4], out pause)) {
			}

			bool stealth;
			if (!bool.TryParse(elements[fileNum+5], out stealth)) {
			}

			int rollOffMode;
			if (!int.TryParse(elements[fileNum+6], out rollOffMode)) {
			}

			float minDistance;
			if (!float.TryParse(elements[fileNum+7], out minDistance)) {
			}

			float maxDistance;
			if (!float.TryParse(elements[fileNum+8], out maxDistance)) {
			}

			sbyte priority;
			if (!sbyte.TryParse(elements[fileNum+9], out priority)) {
			}

			int stopMode;
			if (!int.TryParse(elements[fileNum+10], out stopMode)) {
			}

			float delay;
			if (!float.TryParse(elements[fileNum+11], out delay)) {
			}

			byte limit;
			if (!byte.TryParse(elements[fileNum+12], out limit)) {
			}

			bool bypassFX;
			if (!bool.TryParse(elements[fileNum+13], out bypassFX)) {
			}

			byte outputBus;
			if (!byte.TryParse(elements[fileNum+14], out outputBus)) {
			}

			int playType;
			if (!int.TryParse(elements[fileNum+15], out playType)) {
			}

			bool useObjInstID;
			if (!bool.TryParse(elements[fileNum+16], out useObjInstID)) {
			}

			SoundParam.Cue.Rand volume;
			{
				// The 1.0 start value does not survive a failed parse, because TryParse writes 0
				// on failure. The || short-circuits: if the value cell fails, range is not parsed
				// and keeps its initial 0.
				float value = 1.0f;
				float range = 0.0f;
				if (
					!float.TryParse(elements[fileNum + 17], out value) ||
					!float.TryParse(elements[fileNum + 18], out range)
					) {
				}
				volume = new SoundParam.Cue.Rand(value, range);
			}

			SoundParam.Cue.Rand pitch;
			{
				float value = 1.0f;
				float range = 0.0f;
				if (
					!float.TryParse(elements[fileNum + 19], out value) ||
					!float.TryParse(elements[fileNum + 20], out range)
					) {
				}
				pitch = new SoundParam.Cue.Rand(value, range);
			}

			SoundParam.Cue.Rand pan;
			{
				float value = 0.0f;
				float range = 0.0f;
				if (
					!float.TryParse(elements[fileNum + 21], out value) ||
					!float.TryParse(elements[fileNum + 22], out range)
					) {
				}
				pan = new SoundParam.Cue.Rand(value, range);
			}

			SoundParam.Cue.Ducking ducking;
			{
				// A target bus of -1 means the cue ducks nothing; startDucking returns at once for
				// any negative bus.
				SByte targetBus = -1;
				float targetVolume = 1.0f;
				float fadeInTime = 0.0f;
				float fadeOutTime = 0.0f;
				if (
					!SByte.TryParse(elements[fileNum + 23], out targetBus) ||
					!float.TryParse(elements[fileNum + 24], out targetVolume) ||
					!float.TryParse(elements[fileNum + 25], out fadeInTime) ||
					!float.TryParse(elements[fileNum + 26], out fadeOutTime)
					) {
				}
				ducking = new SoundParam.Cue.Ducking(targetBus, targetVolume, fadeInTime, fadeOutTime);
			}

			// The integer fields are cast to their enums without a range check, so an out-of-range
			// number in the file becomes an unnamed enum value.
			m_Cue[i] = new SoundParam.Cue(label, files, fileNum, (SoundParam.Cue.PlayMode)playMode, loop, pause, stealth, (SoundParam.Cue.RollOffMode)rollOffMode, minDistance, maxDistance, priority, (SoundParam.Cue.StopMode)stopMode, delay, limit, bypassFX, outputBus, (SoundParam.Cue.PlayType)playType, useObjInstID, volume, pitch, pan, ducking);
		}

		return true;
	}

	/// <summary>
	/// バスパラメータ(param_bus.csv)のロード
	/// </summary>
	/// <returns>ロードの成否(true=成功, false=失敗)</returns>
	private bool loadBusParam(string path)
	{
		// Same reading pattern as loadCueParam: an empty text means the table is left unset, and
		// blank lines leave null entries at their indices.
		string text = readTextAsset(path);

		if (text.Length == 0) {
			return false;
		}

		string[] lines = text.Replace("\r", string.Empty).Split('\n');

		m_BusParam = new SoundParam.Bus[lines.Length];
		m_BusParamNum = lines.Length;
		for (int i = 0; i < m_BusParamNum; ++i) {
			if (string.IsNullOrEmpty(lines[i])){
				continue;
			}

			// Columns: name, volume, pitch, effect type, effect table index, category,
			// static-object flag. getBusNo matches the name column, and the effect index selects a
			// row in the matching effect table.
			string[] elements = lines[i].Split(',');

			string name;
			name = elements[0];

			float volume;
			if (!float.TryParse(elements[1], out volume)) {
			}

			float pitch;
			if (!float.TryParse(elements[2], out pitch)) {
			}

			int fXType;
			if (!int.TryParse(elements[3], out fXType)) {
			}

			SByte fXID;
			if (!SByte.TryParse(elements[4], out fXID)) {
			}

			int category;
			if (!int.TryParse(elements[5], out category)) {
			}

			bool isStaticObj;
			if (!bool.TryParse(elements[6], out isStaticObj)) {
			}

			// Cell values that fail to parse become 0 or false, the defaults TryParse writes.
			m_BusParam[i] = new SoundParam.Bus(name, volume, pitch, (SoundParam.FX.Type)fXType, fXID, (SoundParam.Bus.Category)category, isStaticObj);
		}

		return true;
	}

	/// <summary>
	/// エフェクトパラメータ(param_fx_reverb.csv, param_fx_chorus.csv, param_fx_echo.csv, param_fx_distortion.csv, param_fx_eq.csv)のロード
	/// </summary>
	/// <returns>ロードの成否(true=成功, false=失敗)</returns>
	private bool loadFXParam(string path, SoundParam.FX.Type fXType)
	{
		// One reader for all five effect files; the split lines are handed to the per-type loader,
		// so those loaders never touch Resources themselves.
		string text = readTextAsset(path);

		if (text.Length == 0) {
			return false;
		}

		string[] lines = text.Replace("\r", string.Empty).Split('\n');

		switch (fXType)
		{
		case SoundParam.FX.Type.Reverb:
			loadFXParamReverb(lines);
			break;

		case SoundParam.FX.Type.Chorus:
			loadFXParamChorus(lines);
			break;

		case SoundParam.FX.Type.Echo:
			loadFXParamEcho(lines);
			break;

		case SoundParam.FX.Type.Distortion:
			loadFXParamDistortion(lines);
			break;

		case SoundParam.FX.Type.EQ:
			loadFXParamEQ(lines);
			break;

		default:
			// なにもしない
			break;
		}

		// Reports success once the text existed, whatever the per-type loader returned; an unknown
		// type is silently ignored.
		return true;
	}

	/// <summary>
	/// リバーブエフェクトパラメータ(param_fx_reverb.csv)のロード
	/// </summary>
	/// <returns>ロードの成否(true=成功, false=失敗)</returns>
	private bool loadFXParamReverb(string[] lines)
	{
		// Each row has fifteen cells in the order of the Reverb constructor; a shorter row throws
		// when a missing index is read.
		m_Reverb = new SoundParam.FX.Reverb[lines.Length];
		m_ReverbNum = lines.Length;
		for (int i = 0; i < m_ReverbNum; ++i) {
			if (string.IsNullOrEmpty(lines[i])){
				continue;
			}
			string[] elements = lines[i].Split(',');

			float dryLevel;
			if (!float.TryParse(elements[0], out dryLevel)) {
			}

			float room;
			if (!float.TryParse(elements[1], out room)) {
			}
		
			float roomHF;
			if (!float.TryParse(elements[2], out roomHF)) {
			}

			float decayTime;
			if (!float.TryParse(elements[3], out decayTime)) {
			}

			float decayHFRatio;
			if (!float.TryParse(elements[4], out decayHFRatio)) {
			}

			float reflectionsLevel;
			if (!float.TryParse(elements[5], out reflectionsLevel)) {
			}

			float reverbLevel;
			if (!float.TryParse(elements[6], out reverbLevel)) {
			}

			float reflectionsDelay;
			if (!float.TryParse(elements[7], out reflectionsDelay)) {
			}

			float reverbDelay;
			if (!float.TryParse(elements[8], out reverbDelay)) {
			}

			float diffusion;
			if (!float.TryParse(elements[9], out diffusion)) {
			}

			float density;
			if (!float.TryParse(elements[10], out density)) {
			}

			float hfReference;
			if (!float.TryParse(elements[11], out hfReference)) {
			}

			float roomLF;
			if (!float.TryParse(elements[12], out roomLF)) {
			}

			float lfReference;
			if (!float.TryParse(elements[13], out lfReference)) {
			}

			float roomRollOff;
			if (!float.TryParse(elements[14], out roomRollOff)) {
			}

			m_Reverb[i] = new SoundParam.FX.Reverb(dryLevel, room, roomHF, decayTime, decayHFRatio, reflectionsLevel, reverbLevel, reflectionsDelay, reverbDelay, diffusion, density, hfReference, roomLF, lfReference, roomRollOff);
		}

		return true;
	}

	/// <summary>
	/// コーラスエフェクトパラメータ(param_fx_chorus.csv)のロード
	/// </summary>
	/// <returns>ロードの成否(true=成功, false=失敗)</returns>
	private bool loadFXParamChorus(string[] lines)
	{
		m_Chorus = new SoundParam.FX.Chorus[lines.Length];
		m_ChorusNum = lines.Length;
		for (int i = 0; i < m_ChorusNum; ++i) {
			if (string.IsNullOrEmpty(lines[i])){
				continue;
			}
			string[] elements = lines[i].Split(',');

			float dryMix;
			if (!float.TryParse(elements[0], out dryMix)) {
			}

			float wetMix1;
			if (!float.TryParse(elements[1], out wetMix1)) {
			}

			float wetMix2;
			if (!float.TryParse(elements[2], out wetMix2)) {
			}

			float wetMix3;
			if (!float.TryParse(elements[3], out wetMix3)) {
			}

			float delay;
			if (!float.TryParse(elements[4], out delay)) {
			}

			float rate;
			if (!float.TryParse(elements[5], out rate)) {
			}

			float depth;
			if (!float.TryParse(elements[6], out depth)) {
			}

			// Feedback is not read from the file and is always 0 for every chorus row.
			float chorusFeedback = 0f;

			m_Chorus[i] = new SoundParam.FX.Chorus(dryMix, wetMix1, wetMix2, wetMix3, delay, rate, depth, chorusFeedback);
		}

		return true;
	}

	/// <summary>
	/// エコーエフェクトパラメータ(param_fx_echo.csv)のロード
	/// </summary>
	/// <returns>ロードの成否(true=成功, false=失敗)</returns>
	private bool loadFXParamEcho(string[] lines)
	{
		// Rows are wet mix, dry mix, delay and decay ratio. updateIsPlayingOneshot later reads the
		// resulting filter's delay as milliseconds when it times the echo tail.
		m_Echo = new SoundParam.FX.Echo[lines.Length];
		m_EchoNum = lines.Length;

		for (int i = 0; i < m_EchoNum; ++i) {
			if (string.IsNullOrEmpty(lines[i])){
				continue;
			}
			string[] elements = lines[i].Split(',');

			float wetMix;
			if (!float.TryParse(elements[0], out wetMix)) {
			}

			float dryMix;
			if (!float.TryParse(elements[1], out dryMix)) {
			}
		
			float delay;
			if (!float.TryParse(elements[2], out delay)) {
			}

			float decayRatio;
			if (!float.TryParse(elements[3], out decayRatio)) {
			}

			m_Echo[i] = new SoundParam.FX.Echo(wetMix, dryMix, delay, decayRatio);
		}

		return true;
	}

	/// <summary>
	/// ディストーションエフェクトパラメータ(param_fx_distortion.csv)のロード
	/// </summary>
	/// <returns>ロードの成否(true=成功, false=失敗)</returns>
	private bool loadFXParamDistortion(string[] lines)
	{
		m_Distortion = new SoundParam.FX.Distortion[lines.Length];
		m_DistortionNum = lines.Length;
		for (int i = 0; i < m_DistortionNum; ++i) {
			// Blank lines are not skipped here: splitting an empty line gives one empty cell,
			// which fails to parse and creates a Distortion with level 0.
			string[] elements = lines[i].Split(',');

			float distortionLevel;
			if (!float.TryParse(elements[0], out distortionLevel)) {
			}

			m_Distortion[i] = new SoundParam.FX.Distortion(distortionLevel);
		}

		return true;
	}

	/// <summary>
	/// EQパラメータ(param_fx_eq.csv)のロード
	/// </summary>
	/// <returns>ロードの成否(true=成功, false=失敗)</returns>
	private bool loadFXParamEQ(string[] lines)
	{
		// Rows are cutoff frequency, low-pass Q and high-pass Q. applyBusEffect treats a negative
		// Q as a switch-off, choosing between a low-pass and a high-pass filter.
		m_EQ = new SoundParam.FX.EQ[lines.Length];
		m_EQNum = lines.Length;
		for (int i = 0; i < m_EQNum; ++i) {
			if (string.IsNullOrEmpty(lines[i])){
				continue;
			}
			string[] elements = lines[i].Split(',');

			float cutoffFrequency;
			if (!float.TryParse(elements[0], out cutoffFrequency)) {
			}

			float lpResonaceQ;
			if (!float.TryParse(elements[1], out lpResonaceQ)) {
			}

			float hpResonaceQ;
			if (!float.TryParse(elements[2], out hpResonaceQ)) {
			}

			m_EQ[i] = new SoundParam.FX.EQ(cutoffFrequency, lpResonaceQ, hpResonaceQ);
		}

		return true;
	}

	/// <summary>
	/// バンクパラメータ(bank.csv)のロード
	/// </summary>
	/// <returns>ロードの成否(true=成功, false=失敗)</returns>
	private static bool loadBankParam(string path, ref SoundBank[] refBanks, ref int refBundleBankNum, ref int refAssetBundleBankNum)
	{
		string text = readTextAsset(path);

		if (text.Length == 0) {
			return false;
		}

		string[] lines = text.Replace("\r", string.Empty).Split('\n');
		// One slot per line after the header; a trailing blank line leaves the last slot null.
		refBanks = new SoundBank[lines.Length - 1];		// 最初のバンク数の行を除いたバンクのサイズ

		int bankIndex = 0;	// bank.csvが持つ順序をそのまま反映したものになる
		for (int i = 0; i < lines.Length; ++i) {
			if (string.IsNullOrEmpty(lines[i])){
				continue;
			}

			string[] elements = lines[i].Split(',');

			// 先頭行はバンク数、以降はバンクラベル、キュー数、AssetBundleフラグ、バンクテーブルのパスを表す
			if (i == 0) {
				// Header cells are the bundle bank count and the asset-bundle bank count; a cell
				// that fails to parse is set to 0 explicitly.
				if (!int.TryParse(elements[0], out refBundleBankNum)) {
					refBundleBankNum = 0;
				}
				if (!int.TryParse(elements[1], out refAssetBundleBankNum)) {
					refAssetBundleBankNum = 0;
				}
			} else {
				// Bank rows are label, cue count, asset-bundle flag, and the Resources path of the
				// bank's own table, which is read and split into lines for the SoundBank
				// constructor.
				string bankName = elements[0];

				int cueNum = -1;
				if (!int.TryParse(elements[1], out cueNum)) {
				}

				SoundBank.Type bankType = SoundBank.Type.Bundle;
				bool isAssetBundle = false;
				// An unparsable flag leaves isAssetBundle false, so the bank stays of type Bundle.
				if (!bool.TryParse(elements[2], out isAssetBundle)) {
				}
				if (isAssetBundle) {
					bankType = SoundBank.Type.AssetBundle;
				}

				string tablePath = elements[3];		// バンクテーブル読込
				string text_bank = readTextAsset(tablePath);

				// A missing bank table aborts the whole read with false, leaving that slot and
				// every later slot null.
				if (text_bank.Length == 0) {
					return false;
				}

				string[] lines_bank = text_bank.Replace("\r", string.Empty).Split('\n');

				// bankIndex counts only non-blank bank rows, so banks keep the order of bank.csv
				// without gaps.
				refBanks[bankIndex] = new SoundBank(bankName, cueNum, bankType, lines_bank);		// バンクインスタンス作成
				bankIndex++;
			}
		}
		return true;
	}

	/// <summary>
	/// 指定パスをTextAssetとして読込
	/// </summary>
	private static string readTextAsset(string path)
	{
		// Every failure path returns an empty string rather than null, so callers can test Length
		// directly.
		if (string.IsNullOrEmpty(path)) {
			return string.Empty;
		}

		// Resources.Load returns null when no asset exists at the path, and the as cast also gives
		// null for a non-text asset.
		TextAsset textAsset = Resources.Load(path, typeof(TextAsset)) as TextAsset;

		if (textAsset == null) {
			return string.Empty;
		}

		return textAsset.text;
	}

	/// <summary>
	/// バスラベル文字列から、バスへの配列添字を取得
	/// </summary>
	private int getBusNo(string name) {
		// Linear scan that keeps the last matching index, so with duplicate names the later row
		// wins. It returns -1 when nothing matches, which setBusParam, stopBus and
		// setBusBypassEffect treat as a no-op.
		int busNo = -1;
		for (int i=0; i<m_BusParamNum; ++i)
		{
			if (m_BusParam[i].m_Name == name)
				busNo = i;
		}

		return busNo;
	}

	/// <summary>
	/// Called from updateControlBlockStateStopped and from playCue's failure paths. The control
	/// block's layer tells pooled objects, which must be reused, apart from per-play objects, which
	/// can simply be destroyed.
	/// </summary>
	private static void destroySoundObject(int ctrlID) {
		// 再生制御用ブロック取得
		ControlBlock controlBlock = ControlBlockManager.GetControlBlock(ctrlID);

		if (controlBlock == null) {
			return;
		}

		// getParentObject treats a static slot as free once it has no AudioSource, so stripping
		// the sources and every filter type applyBusEffect can add returns the slot to the pool.
		// Unity's Destroy takes effect at the end of the frame, so the slot becomes free only from
		// then on.
		if (controlBlock.m_ParentObject.layer == (int)LayerType.StaticObject) {
			// 静的オブジェクトから AudioSource を削除する
			AudioSource[] audioSrcs = controlBlock.m_ParentObject.GetComponents<AudioSource>();
			if (audioSrcs.Length > 0 && audioSrcs != null) {
				foreach (AudioSource audioSrc in audioSrcs) {
					Destroy(audioSrc) ;
				}
			}
			Destroy(controlBlock.m_ParentObject.GetComponent<AudioReverbFilter>());
			Destroy(controlBlock.m_ParentObject.GetComponent<AudioChorusFilter>());
			Destroy(controlBlock.m_ParentObject.GetComponent<AudioEchoFilter>());
			Destroy(controlBlock.m_ParentObject.GetComponent<AudioDistortionFilter>());
			Destroy(controlBlock.m_ParentObject.GetComponent<AudioHighPassFilter>());
			Destroy(controlBlock.m_ParentObject.GetComponent<AudioLowPassFilter>());
			// Restoring the placeholder name and clearing the block's reference detaches the block
			// from the slot before another cue can take it.
			controlBlock.m_ParentObject.name = DefaultStaticObjectName;
			controlBlock.m_ParentObject = null;
		} else {
			// 動的オブジェクトを削除する
			Destroy(controlBlock.m_ParentObject);
		}
	}

	/// <summary>
	/// 指定したキューを再生
	/// </summary>
	/// <param name="cueName">キュー名</param>
	/// <param name="sourceObject">位置決め用のワールド座標系オブジェクト参照</param>
	/// <param name="prgVolume">プログラムからの指定の音量</param>
	/// <param name="prgPitch">プログラムからの指定の音程</param>
	/// <param name="prgPan">プログラムからの指定のパン</param>
	/// <param name="prgDelay">プログラムからの指定の再生開始まで遅延時間</param>
	/// <param name="prgBypassFX">プログラムからの指定のエフェクトバイパス指定フラグ</param>
	/// <returns>再生が成功したものに設定される制御ブロックのID</returns>
	private int playCue(
		string cueName,
		GameObject sourceObject = null,
		float prgVolume = 1.0f,
		float prgPitch = 0.0f,
		float prgPan = 0.0f,
		float prgDelay = 0.0f,
		BypassFXType prgBypassFX = BypassFXType.UseDefaultSetting
		)
	{
		// サフィックス付き音源名チェック
		string suffix = System.String.Empty;
		// Labels may carry a variant after the marker. "BGM_Battle_[SUFFIX]0003" splits into
		// "BGM_Battle_" and "0003", so the table key becomes "BGM_Battle_[SUFFIX]" and "0003" is
		// appended to each file name when its clip is fetched. A marker with nothing after it
		// leaves one element, and reading index 1 throws.
		string[] suffixSeparator = { "[SUFFIX]" };
		if (cueName.Contains(suffixSeparator[0])) {
			string[] splitedNames = cueName.Split(suffixSeparator, System.StringSplitOptions.RemoveEmptyEntries);
			suffix = splitedNames[1];
			cueName = splitedNames[0] + suffixSeparator[0];
		}

		if (!m_SoundParamIndexTable.ContainsKey(cueName)) {
			return -1;
		}
		var cue = m_Cue[(int)m_SoundParamIndexTable[cueName]];		// キューパラメータを取得
		if (cue == null) {
			return -1;
		}

		// The block is registered before the playability check because isPlayableNotBGM reads the
		// source object through this ID, and isPlayableBGM must skip this same ID when it walks
		// the bus.
		int ctrlID = ControlBlockManager.GetControlID();
		ControlBlockManager.Add(new ControlBlock(ctrlID, null/* 以降の処理でセットする */, sourceObject, cue));									// 制御ブロック追加

		// 再生の可否チェック
		var isPlayableResult = this.isPlayable(cue, ctrlID, suffix);
		switch (isPlayableResult)
		{
		case IsPlayableResult.NotPlay:			// キャンセルする
		case IsPlayableResult.NotPlayResume:	// キャンセルする（BGMの再開だけやる）
			return -1;
		case IsPlayableResult.NotPlayBGM:		// BGMならキャンセルする（重複再生するとき）

			// A repeated request for the BGM already playing still resets ducking on its bus
			// immediately, with no wait.
			if ((int)GetBus(cue.m_OutputBus).m_Category == (int)SoundParam.Bus.Category.BGM)
			{
				// ダッキング情報を解放する
				resetDucking(cue.m_OutputBus, 0f);
			}
			return -1;
		}

		// 再生用の親オブジェクトを用意する
		var parentObject = getParentObject(cue.m_Label, GetBus(cue.m_OutputBus).m_IsStaticObj, sourceObject);
		if (parentObject == null) {
			return -1;
		}
		
		// プレイモードによるキューファイルの選択
		int currentFileIndex = 0;
		switch (cue.m_PlayMode)
		{
		case SoundParam.Cue.PlayMode.Random:	// 毎回ランダムで選ぶ処理なので起動時にインデックスを決定する
		case SoundParam.Cue.PlayMode.Shuffle:	// シャッフルとは言うものの、最初に毎回ランダムで選んだのと同じ動きになっている
			// Random.Range with int arguments excludes the upper bound, so the index is 0 to
			// m_FileNum-1.
			currentFileIndex = UnityEngine.Random.Range(0, cue.m_FileNum);
			break;
		case SoundParam.Cue.PlayMode.Layer:		// レイヤーは全ファイルを発音させるので起動時のインデックスは無し
			currentFileIndex = -1;
			break;
		case SoundParam.Cue.PlayMode.None:
		case SoundParam.Cue.PlayMode.BGM:
		case SoundParam.Cue.PlayMode.Continuous:
		default:
			// 最初のファイルを使用する
			break;
		}
		
		// ばらつき追加パラメータの算出
		float[] prarams = {0.0f, 0.0f, 0.0f};
		// The three slots hold volume, pitch and pan, in the order setPlayParameterForAudioSource
		// reads them; the same array is stored in the control block so fades can change it later.
		calcRandomParameter(cue, ref prarams, prgVolume, prgPitch, prgPan);

		// 計算に必要な情報を制御ブロックに設定
		ControlBlockManager.SetPlayParameter(ctrlID, parentObject, prarams, currentFileIndex);

		// 親オブジェクトへファイル毎にコンポーネントを追加していく
		int fileNum = 0;
		for (int i = 0; i < cue.m_FileNum; i++) {
			// "_dummy_" entries add no AudioSource and are not counted, so a cue made only of
			// dummies ends in the fileNum check below.
			if (cue.m_Files[i] == "_dummy_") {
				continue;
			}
			fileNum++;

			// AudioSourceコンポーネントを設定
			AudioSource audioSrc = parentObject.AddComponent<AudioSource>();
			// Any failure while building the sources tears down the whole parent object, and the
			// caller gets -1.
			if (audioSrc == null) {
				destroySoundObject(ctrlID);		// 作ったものを除去
				return -1;
			}

			// パラメータ適用
			setParameter(audioSrc, cue, prarams);

			// AudioClip取得
			AudioClip audioClip = LoadManager.GetAudioClip(cue.m_Files[i] + suffix);
			if (audioClip == null) {
				destroySoundObject(ctrlID);		// 作ったものを除去
				return -1;
			}

			audioSrc.clip = audioClip;
			audioSrc.dopplerLevel = 0.0f;
		}

		if (fileNum == 0) {
			destroySoundObject(ctrlID);		// 作ったものを除去
			return -1;
		}

		// エフェクト追加
		applyBusEffect(SoundParam.Bus.MASTER, parentObject);						// マスタバス追加
		if (cue.m_OutputBus != SoundParam.Bus.MASTER) {
			applyBusEffect(cue.m_OutputBus, parentObject);		// 格納先バス追加
		}

		// エフェクトのバイパス指定
		bool bypassFX;
		// Precedence: a bus bypass forces bypass on; otherwise the program's ForceOn or ForceOff
		// wins; otherwise the cue's own setting applies.
		if (m_Bus[cue.m_OutputBus].m_BypassFX) {
			// バス設定のほうでバイパスしている場合はバイパスさせる
			bypassFX = true;
		} else {
			switch (prgBypassFX)
			{
			case BypassFXType.ForceOn:
				bypassFX = true;
				break;
			case BypassFXType.ForceOff:
				bypassFX = false;
				break;
			case BypassFXType.UseDefaultSetting:
			default:
				bypassFX = cue.m_BypassFX;
				break;
			}
		}

		// 再生前の待ち時間（キュー設定とプログラム指定の合計）
		float playDelay = cue.m_Delay + prgDelay;

		// 既存の再生を停止する場合の追加待ち時間
		float playPreDelay = 0.0f;

		// 再生する
		AudioSource[] receiverAudioSrcs = parentObject.GetComponents<AudioSource>();
		for (int i = 0; i < receiverAudioSrcs.Length; ++i) {
			bool isPlaySelectFile = false;

			switch (cue.m_PlayMode)
			{
			case SoundParam.Cue.PlayMode.Layer:
				// レイヤは全ソースを重ねて再生する。
				isPlaySelectFile = true;
				break;
			case SoundParam.Cue.PlayMode.BGM:
				// In BGM mode source 0 is the intro: it plays at once and never loops, whatever
				// delay the caller asked for.
				if (i == 0) {
					// イントロ部分はループさせずに即時再生
					playDelay = 0.0f;
					receiverAudioSrcs[i].loop = false;
				} else {
					// 2つ目以後はループ部分の再生
					playDelay = cue.m_Delay;
					// Later sources are loop parts that start after the cue delay plus
					// MP3FrameSamples divided by the clip's sample rate, in seconds; the program
					// delay is not added in BGM mode.
					playDelay += SdConstant.MP3FrameSamples / (float)receiverAudioSrcs[i].clip.frequency;
				}
				isPlaySelectFile = true;
				break;
			default:
				// インデックスで指定したファイルを再生する
				if (i == currentFileIndex) {
					isPlaySelectFile = true;
				}
				break;
			}

			receiverAudioSrcs[i].bypassEffects = bypassFX;

			if (isPlaySelectFile) {
				// バスのミュート設定を反映
				receiverAudioSrcs[i].mute = m_Bus[cue.m_OutputBus].m_IsMuted;
				// isPlayableBGM has already started a 0.5 s fade-out on the previous BGM, so the
				// new one waits an extra 0.4 s before starting.
				if (isPlayableResult == IsPlayableResult.PlayStop) {		// 既存の再生の停止を待つ
					playPreDelay = 0.4f;
				}
				playAudioSource(receiverAudioSrcs[i], playDelay + playPreDelay);
			}
		}

		double playStartTime = 0.0f;

		// Recorded as the block's start time on the audio DSP clock, the same clock the stop and
		// fade timers use.
		playStartTime = AudioSettings.dspTime;

		// 制御用ブロックのステートを変更
		var state = ControlBlock.State.Preplay;
		// A block waiting on the pre-delay is marked Reserved; updateControlBlockStateReserved
		// moves it to Playing once any of its sources is heard.
		if (playPreDelay > 0.0f) {
			state = ControlBlock.State.Reserved;
		}
		ControlBlockManager.SetControlBlockState(ctrlID, state, playStartTime);

		// ダッキング開始
		startDucking(cue.m_Ducking);

		// A new BGM clears ducking on its own bus, timed to fire after the pre-delay so the reset
		// coincides with the start.
		if ((int)GetBus(cue.m_OutputBus).m_Category == (int)SoundParam.Bus.Category.BGM)
		{
			// ダッキング情報を解放する
			resetDucking(cue.m_OutputBus, playPreDelay);
		}

		return ctrlID;
	}

	/// <summary>
	/// BGMの再生可能条件の判定
	/// </summary>
	/// <param name="cue">再生対象の音源情報</param>
	/// <param name="ctrlID">再生制御用ID</param>
	/// <param name="suffix">音源のサフィックス</param>
	/// <returns>再生可否判定結果</returns>
	private IsPlayableResult isPlayableBGM(SoundParam.Cue cue, int ctrlID, string suffix = "")
	{
		// Walks every block on the cue's output bus except this one. The result is whatever the
		// last non-skipped block set: with an old BGM "A" on the bus and "B" requested, A gets a
		// 0.5 s fade-out and the result is PlayStop, or PlayStopNoWait for a crossfade cue.
		IsPlayableResult isPlayableResult = IsPlayableResult.Play;

		// extract list by output bus.
		List<ControlBlock> controlBlockList = ControlBlockManager.GetControlBlocks(cue.m_OutputBus);

		if (controlBlockList == null) {
			return IsPlayableResult.Play;
		} else {
			// 自分以外の音源（BGM）を停止する
			foreach (ControlBlock controlBlock in controlBlockList)
			{
				if (controlBlock.m_ID == ctrlID) {
					continue;
				}

				if (controlBlock.m_Cue.m_Label == cue.m_Label) {

					// 同じ音源（label）でサフィックスが同じなら既存のBGMを継続する
					// サフィックスが指定されていない（空文字列）の場合は無条件と見なす
					if ((suffix.Length == 0) || (controlBlock.m_ParentObject.audio.clip.name == cue.m_Files[0] + suffix)) {

						if (controlBlock.m_State == ControlBlock.State.Pause) {
							// 止められた同じ音源（label）が再生を試みられた場合は再開させる
							this.resumeCue(controlBlock);
							isPlayableResult = IsPlayableResult.NotPlayResume;
						} else {
							isPlayableResult = IsPlayableResult.NotPlayBGM;
						}
						// Keeps scanning so that other BGMs on the same bus are still stopped;
						// those later blocks can overwrite the result with PlayStop.
						continue;
					}
					// 同じ音源（label）の異なるサフィックスならば、既存のBGMを停止する
				}
				this.stopCue(controlBlock.m_ID, 0.5f);
				isPlayableResult = IsPlayableResult.PlayStop;
				if (cue.m_PlayType == SoundParam.Cue.PlayType.BGM_CrossFade) {
					isPlayableResult = IsPlayableResult.PlayStopNoWait;
				}
			}
		}

		return isPlayableResult;
	}

	/// <summary>
	/// BGM以外の再生の制限数の超過の判定
	/// </summary>
	/// <param name="cue">再生対象の音源情報</param>
	/// <param name="ctrlID">再生制御用ID</param>
	/// <returns>再生可否判定結果</returns>
	private IsPlayableResult isPlayableNotBGM(SoundParam.Cue cue, int ctrlID) {

		// 制御用ブロックをキューのラベルで探索する
		int count = 0;
		// Counts live instances of the label and remembers the oldest. The block playCue has just
		// registered has no parent object yet, so the null-parent check below leaves it out of the
		// count.
		ControlBlock oldestControlBlock = null;

		// 再生指示インスタンスIDの取得
		int instID = -1;
		// With m_UseObjInstID the limit applies per source object; instID stays -1 when the flag
		// is off or no source object was given, and the lookup then covers all instances of the
		// label.
		if (cue.m_UseObjInstID) {
			ControlBlock control = ControlBlockManager.GetControlBlock(ctrlID);
			if ((control != null) && (control.m_SourceObject != null)) {
				instID = control.m_SourceObject.GetInstanceID();
			}
		}

		// 再生音源判定
		List<ControlBlock> list = ControlBlockManager.GetControlBlocks(cue.m_Label, instID);
		if (list == null) {
			return IsPlayableResult.Play;		// リストが作られていないのなら、まだ再生されていないので再生してOK
		}
		foreach (var control in list)		// 見つかったキューで絞り込む
		{
			// 対象ブロックが何も再生されていないか、停止中・停止済みならスキップ
			if ((control.m_State == ControlBlock.State.None) ||
				(control.m_State == ControlBlock.State.Prestop) ||
				(control.m_State == ControlBlock.State.Stopped) ||
				(control.m_State == ControlBlock.State.Stopping)) {
				continue;
			}

			// オブジェクト除去済みならContinue
			if (control.m_ParentObject == null) {
				continue;
			}

			// AudioSourceコンポーネント参照の取得
			AudioSource[] audioSrcs = control.m_ParentObject.GetComponents<AudioSource>();
			if ((audioSrcs.Length <= 0) || (audioSrcs == null)) {
				continue;
			}

			// 一番古い制御ブロックを探す
			if (count == 0) {
				oldestControlBlock = control;
			} else {
				// The oldest is the block with the smallest m_CreatedTime among those counted.
				if (oldestControlBlock.m_CreatedTime > control.m_CreatedTime) {
					oldestControlBlock = control;
				}
			}

			// 同じ音源（label）の再生数を数える
			count++;
		}

		// 再生制限数以上だった場合
		IsPlayableResult result = IsPlayableResult.Play;
		// Example: with a limit of 2 and two instances sounding, count 2 meets the limit; a
		// NotPlay cue is refused, any other play type mutes and pre-stops the oldest instance and
		// plays the new one at once.
		if (count >= cue.m_Limit) {
			switch(cue.m_PlayType) {
				// 再生やめる
			case SoundParam.Cue.PlayType.NotPlay:
				result = IsPlayableResult.NotPlay;
				break;
				// 古い方を停止して、新しい方を再生させる
			case SoundParam.Cue.PlayType.Stop:
			default:
				preStopCue(oldestControlBlock.m_ID);
				result = IsPlayableResult.PlayStopNoWait;
				break;
			}
		}

		return result;
	}

	/// <summary>
	/// 再生の可否の判定
	/// </summary>
	/// <param name="cue">再生対象の音源情報</param>
	/// <param name="ctrlID">再生制御用ID</param>
	/// <returns>再生可否判定結果</returns>
	private IsPlayableResult isPlayable(SoundParam.Cue cue, int ctrlID, string suffix = "")
	{
		IsPlayableResult result = IsPlayableResult.Play;

		// 音源がBGMだった場合
		if ((cue.m_PlayType == SoundParam.Cue.PlayType.BGM)
			|| (cue.m_PlayType == SoundParam.Cue.PlayType.BGM_CrossFade)) {
			// 再生設定がBGMによる再生の場合
			result = isPlayableBGM(cue, ctrlID, suffix);
		} else {
			// その他の音源の場合
			result = isPlayableNotBGM(cue, ctrlID);
		}

		return result;
	}

	/// <summary>
	/// パラメータから親オブジェクトの取得
	/// </summary>
	private GameObject getParentObject(string cueName, bool isStaticObject, GameObject sourceObject) {

		// Returns null when every static slot holds an AudioSource, and playCue then gives up with
		// -1.
		GameObject o = null;

		if (isStaticObject) {
			// 対象が空いているか
			for (int i = 0; i < StaticObjectMax; i++) {
				bool isUse = true;			// 再生中と見なすフラグを立てて

				// AudioSourceコンポーネント参照の取得
				AudioSource[] audioSrcs = m_StaticObject[i].GetComponents<AudioSource>();
				if (audioSrcs.Length <= 0 || audioSrcs == null) {
					isUse = false;
				}

				if (!isUse) {
					// 静的な親オブジェクト
					o = m_StaticObject[i];
					o.layer = (int)LayerType.StaticObject;
					break;
				}
			}
		} else {
			// 動的な親オブジェクト
			o = new GameObject(string.Empty);
			// Dynamic objects start at the source object's position and keep following it through
			// updateSoundObjectPosition each frame.
			o.layer = (int)LayerType.DynamicObject;
			o.transform.parent = m_SoundRootObject.transform;
			// 開始時の位置を引き継ぐ
			if (sourceObject != null) {
				o.transform.position = sourceObject.transform.position;
			}
			if (o != null) {
				DontDestroyOnLoad(o);
			}
		}

		// 親オブジェクトにキュー名を付ける
		if (o != null) {
			(o as GameObject).name = cueName;		// 名前はなんでもよい
		}

		return o;
	}

	/// <summary>
	/// AudioSourceに値を設定する/3D再生の処理用
	/// </summary>
	private void setParameter(AudioSource audioSrc, SoundParam.Cue cue, float[] parameters) {
		// フラグ初期化
		audioSrc.loop = false;

		// ループ設定
		if ((cue.m_FileNum == 1) || (cue.m_PlayMode == SoundParam.Cue.PlayMode.BGM)) {
			if (cue.m_Loop != 0) {
				audioSrc.loop = true;
			}
		}
		audioSrc.priority = (int)cue.m_Priority;

		// 2DPanの設定
		audioSrc.panLevel = 0.0f;
		audioSrc.ignoreListenerVolume = true;

		if (cue.m_Is3DSound) {
			// 3D定位の設定
			audioSrc.panLevel = 1.0f;
			audioSrc.ignoreListenerVolume = false;

			// The stored rolloff is narrowed to sbyte and then widened to the Unity enum, so only
			// its low byte matters.
			audioSrc.rolloffMode = (AudioRolloffMode)(int)((sbyte)cue.m_RollOff);
			audioSrc.minDistance = cue.m_MinDistance;
			audioSrc.maxDistance = cue.m_MaxDistance;
		}

		// ボリューム/ピッチ/パンの設定
		setPlayParameterForAudioSource(audioSrc, cue, parameters);
	}

	/// <summary>
	/// AudioSourceへボリューム/ピッチ/パンの計算値を設定する
	/// </summary>
	private void setPlayParameterForAudioSource(AudioSource audioSrc, SoundParam.Cue cue, float[] parameters) {
		// ボリューム
		float volume = parameters[0];
		// Volume is the cue value times the master bus, times the output bus when it is not
		// master, times the category volume unless the bus is in the Master category, clamped to
		// 0..1. For example, 0.8 × 1.0 × 0.5 × 0.75 gives 0.3.
		volume *= m_Bus[SoundParam.Bus.MASTER].m_Volume;
		if (cue.m_OutputBus != SoundParam.Bus.MASTER) {
			volume *= m_Bus[cue.m_OutputBus].m_Volume;
		}
		if ((int)m_Bus[cue.m_OutputBus].m_Category != (int)SoundParam.Bus.Category.Master) {
			volume *= m_CategoryVolume[(int)m_Bus[cue.m_OutputBus].m_Category];
		}
		audioSrc.volume = Mathf.Clamp(volume, 0.0f, 1.0f);

		// ピッチ
		audioSrc.pitch = parameters[1];

		// パン
		audioSrc.pan = parameters[2];
	}

	/// <summary>
	/// ばらつき追加パラメータの算出
	/// </summary>
	private static void calcRandomParameter(SoundParam.Cue cue, ref float[] parameters, float prgVolume = 1.0f, float prgPitch = 1.0f, float prgPan = 0.0f) {
		// ボリューム
		float volume = cue.m_Volume.m_Value;
		// Volume is scaled by the program value and jittered by ±range without a clamp; pitch is
		// scaled, jittered and clamped; pan is offset by the program value, jittered and clamped.
		// For a pitch of 1.0 with range 0.1 and program pitch 1, the result is uniform in
		// 0.9..1.1.
		volume *= prgVolume;
		if (cue.m_Volume.m_Range > 0) {
			volume += UnityEngine.Random.Range(-cue.m_Volume.m_Range, cue.m_Volume.m_Range);
		}

		// ピッチ
		float pitch = cue.m_Pitch.m_Value;
		pitch *= prgPitch;
		if (cue.m_Pitch.m_Range > 0) {
			pitch += UnityEngine.Random.Range(-cue.m_Pitch.m_Range, cue.m_Pitch.m_Range);
		}
		pitch = Mathf.Clamp(pitch, SdConstant.MinPitch, SdConstant.MaxPitch);

		// パン
		float pan = cue.m_Pan.m_Value;
		pan += prgPan;
		if (cue.m_Pan.m_Range > 0) {
			pan += UnityEngine.Random.Range(-cue.m_Pan.m_Range, cue.m_Pan.m_Range);
		}
		pan = Mathf.Clamp(pan, SdConstant.MinPan, SdConstant.MaxPan);

		parameters[0] = volume;
		parameters[1] = pitch;
		parameters[2] = pan;
	}

	/// <summary>
	/// バスエフェクトの適用
	/// </summary>
	private bool applyBusEffect(int busNo, GameObject parentObj) {
		// Adds at most one filter of the bus's effect type to the parent. It returns false when
		// that filter type is already present, when the effect table row is missing, or when the
		// bus has no recognised type; for a missing row the filter is still added, with Unity
		// defaults.
		bool result = true;

		switch (m_Bus[busNo].m_FXType)
		{
		case SoundParam.FX.Type.Reverb:		// リバーブ
			if (parentObj.GetComponent<AudioReverbFilter>() == null) {
				AudioReverbFilter reverb = parentObj.AddComponent<AudioReverbFilter>();
				SoundParam.FX.Reverb reverbParam = GetReverb(m_Bus[busNo].m_FXID);
				if (reverbParam != null) {
					reverbParam.SetFilter(ref reverb);
				} else {
					// なにもしない
					result = false;
				}
			} else {
				result = false;
			}
			break;

		case SoundParam.FX.Type.Chorus:		// コーラス
			if (parentObj.GetComponent<AudioChorusFilter>() == null) {
				AudioChorusFilter chorus = parentObj.AddComponent<AudioChorusFilter>();
				SoundParam.FX.Chorus chorusParam = GetChorus(m_Bus[busNo].m_FXID);
				if (chorusParam != null) {
					chorusParam.SetFilter(ref chorus);
				} else {
					// なにもしない
					result = false;
				}
			} else {
				result = false;
			}
			break;

		case SoundParam.FX.Type.Echo:		// エコー
			if (parentObj.GetComponent<AudioEchoFilter>() == null) {
				AudioEchoFilter echo = parentObj.AddComponent<AudioEchoFilter>();
				SoundParam.FX.Echo echoParam = GetEcho(m_Bus[busNo].m_FXID);
				if (echoParam != null) {
					echoParam.SetFilter(ref echo);
				} else {
					// なにもしない
					result = false;
				}
			} else {
				result = false;
			}
			break;

		case SoundParam.FX.Type.Distortion:		// ディストーション
			if (parentObj.GetComponent<AudioDistortionFilter>() == null) {
				AudioDistortionFilter dist = parentObj.AddComponent<AudioDistortionFilter>();
				SoundParam.FX.Distortion distParam = GetDistortion(m_Bus[busNo].m_FXID);
				if (distParam != null) {
					distParam.SetFilter(ref dist);
				} else {
					// なにもしない
					result = false;
				}
			} else {
				result = false;
			}
			break;

		case SoundParam.FX.Type.EQ:				// EQ
			var eqParam = GetEQ(m_Bus[busNo].m_FXID);
			if (eqParam != null) {
				// A negative high-pass Q selects a low-pass filter only; otherwise a negative
				// low-pass Q selects a high-pass filter only. With both Q values at zero or above,
				// no filter is added and the method still returns true.
				if (eqParam.m_HPResonaceQ < 0) {
					if (parentObj.GetComponent<AudioLowPassFilter>() == null) {
						AudioLowPassFilter lpEQ = parentObj.AddComponent<AudioLowPassFilter>();
						eqParam.SetFilter(ref lpEQ);
					} else {
						result = false;
					}
				} else {
					if (eqParam.m_LPResonaceQ < 0) {
						if (parentObj.GetComponent<AudioHighPassFilter>() == null) {
							AudioHighPassFilter hpEQ = parentObj.AddComponent<AudioHighPassFilter>();
							eqParam.SetFilter(ref hpEQ);
						} else {
							result = false;
						}
					}
				}
			} else {
				// なにもしない
				result = false;
			}
			break;

		default:
			// なにもしない
			result = false;
			break;
		}

		return result;
	}

	/// <summary>
	/// AudioSourceの再生処理
	/// </summary>
	private void playAudioSource(AudioSource audioSrc, float delay) {
		if (audioSrc.loop) {
			// Applied to every looping source started through this method, including loop parts
			// rescheduled by resumeCue and restarts from updateIsPlayingSeqLoop.
			audioSrc.timeSamples = 1152;
		}

		// 再生を始める/遅延が必要なら開始を遅らせる
		playAudioSourceDelayed(audioSrc, delay);
	}

	/// <summary>
	/// AudioSourceの再生処理/delay指定があればコルーチンで遅延させる
	/// </summary>
	private void playAudioSourceDelayed(AudioSource audioSrc, float delay) {
		// Only positive delays go through the coroutine; zero or negative values play immediately.
		if (delay > 0.0f) {
			// 遅延再生のコルーチン起動
			StartCoroutine(playAudioSourceDelayedCoroutine(audioSrc, delay));
		} else {
			// そのまま再生
			audioSrc.Play();
		}
	}

	/// <summary>
	/// Delayed start that pauseCue can cancel: it registers its ID per source, waits, and plays
	/// only if its ID is still the registered one.
	/// </summary>
	private IEnumerator playAudioSourceDelayedCoroutine(AudioSource audioSrc, float delay)
	{
		int playID = ++m_PendingPlayCount;
		m_PendingPlayID[audioSrc] = playID;
		// Time.realtimeSinceStartup で待ち時間を計る
		float targetTime = Time.realtimeSinceStartup + delay;
		while (Time.realtimeSinceStartup < targetTime) {
			yield return new WaitForEndOfFrame();
		}

		// 待ちが取り消された、または新しい待ちに置き換えられていたら再生しない
		int pendingID;
		// pauseCue removes the entry to cancel a pending start, and a newer delayed start
		// overwrites it; either way this coroutine ends silently.
		if (!m_PendingPlayID.TryGetValue(audioSrc, out pendingID) || pendingID != playID) {
			yield break;
		}
		m_PendingPlayID.Remove(audioSrc);

		// 発音体が残っていたら再生する
		if (audioSrc != null) {
			audioSrc.Play();
		}
	}

	/// <summary>
	/// 止める前の段階の停止指示処理
	/// </summary>
	private static void preStopCue(int ctrlID) {
		// 再生制御用ブロック取得
		ControlBlock ctrlBlk = ControlBlockManager.GetControlBlock(ctrlID);
		// First step of a non-fading stop: sources are muted at once, and the block enters Prestop
		// with a 0.01 s wait. updateControlBlockStatePreStop then calls Stop once that much DSP
		// time has passed, and the block goes on through Stopping and Stopped to teardown.
		if (ctrlBlk == null || ctrlBlk.m_ParentObject == null) {
			return;
		}

		// AudioSourceコンポーネント参照の取得
		AudioSource[] audioSrcs = ctrlBlk.m_ParentObject.GetComponents<AudioSource>();
		if (audioSrcs.Length > 0 && audioSrcs != null) {
			foreach (var audioSrc in audioSrcs)
			{
				audioSrc.volume = 0;	// 停止までの間は音量をゼロにしておく
			}
		}

		// 停止指示時刻を記録
		ctrlBlk.m_StopCount = AudioSettings.dspTime;

		// 制御用ブロックのステートと停止までの待ち時間を設定
		ctrlBlk.m_State = ControlBlock.State.Prestop;
		ctrlBlk.m_StopWaitTime = 0.01f;
	}

	/// <summary>
	/// Cueの停止
	/// </summary>
	private void stopCue(string cueName, float fadeTime = 0f)
	{
		// サフィックス付き音源名チェック
		string[] suffixSeparator = { "[SUFFIX]" };
		// Stripping the variant means a stop by label hits every variant: "VO_Unit_[SUFFIX]000123"
		// stops all blocks under "VO_Unit_[SUFFIX]", not only voice 000123.
		if (cueName.Contains(suffixSeparator[0])) {
			string[] splitedNames = cueName.Split(suffixSeparator, System.StringSplitOptions.RemoveEmptyEntries);
			cueName = splitedNames[0] + suffixSeparator[0];
		}

		List<ControlBlock> ctrlBlks = ControlBlockManager.GetControlBlocks(cueName, -1);
		if (ctrlBlks == null) {
			return;
		}

		foreach (ControlBlock ctrlBlk in ctrlBlks)
		{
			// 停止
			if (ctrlBlk.m_Cue.m_StopMode == SoundParam.Cue.StopMode.LoopEnd) {
				ctrlBlk.m_LoopCount = -1;
			} else {
				// フェード時間指定あり
				if (fadeTime > 0) {
					setFade(ctrlBlk.m_ID, 0.0f, fadeTime, true);
				} else {
					// With no fade requested, each block is still stopped through the int overload
					// with a 0.5 s fade.
					this.stopCue(ctrlBlk.m_ID, 0.5f);
				}
			}
		}
	}

	/// <summary>
	/// Cueの停止
	/// </summary>
	private void stopCue(int ctrlID, float fadeTime = 0f)
	{
		// 再生制御用ブロック取得
		ControlBlock ctrlBlk = ControlBlockManager.GetControlBlock(ctrlID);
		// A stop fade is a volume fade to 0 with the stop flag set; when it ends, updateFadeStop
		// calls back here with 0, which reaches preStopCue.
		if (ctrlBlk == null) {
			return;
		}

		// 停止
		if (ctrlBlk.m_Cue.m_StopMode == SoundParam.Cue.StopMode.LoopEnd) {
			ctrlBlk.m_LoopCount = -1;
		} else {
			// フェード時間指定あり
			if (fadeTime > 0) {
				setFade(ctrlBlk.m_ID, 0.0f, fadeTime, true);
			} else {
				// 止める前の段階の停止指示処理
				preStopCue(ctrlBlk.m_ID);
			}
		}
	}

	/// <summary>
	/// AudioSourceの停止
	/// </summary>
	private static void stopAudioSource(int ctrlID) {
		// 再生制御用ブロック取得
		ControlBlock ctrlBlk = ControlBlockManager.GetControlBlock(ctrlID);
		if (ctrlBlk == null || ctrlBlk.m_ParentObject == null) {
			return;
		}

		// AudioSourceコンポーネント参照の取得
		AudioSource[] audioSrcs = ctrlBlk.m_ParentObject.GetComponents<AudioSource>();
		if (audioSrcs.Length <= 0 || audioSrcs == null) {
			return;
		}

		foreach (AudioSource audioSrc in audioSrcs) {
			audioSrc.Stop();
		}
	}

	/// <summary>
	/// Cueのポーズ
	/// </summary>
	private static void pauseCue(ControlBlock ctrlBlk) {
		// Cues not marked pausable are left running; pauseAll skips them as well.
		if (ctrlBlk == null || ctrlBlk.m_ParentObject == null) {
			return;
		}

		// ポーズ可能チェック
		if (!ctrlBlk.m_Cue.m_Pause) {
			return;
		}

		// AudioSourceコンポーネント参照の取得
		AudioSource[] audioSrcs = ctrlBlk.m_ParentObject.GetComponents<AudioSource>();
		if (audioSrcs == null) {
			return;
		}

		foreach (AudioSource audioSrc in audioSrcs)
		{
			// BGM needs care because its loop part may still be waiting on a delayed start.
			// Removing the pending entry cancels that coroutine, and resumeCue schedules the loop
			// part again from the saved intro position.
			if (ctrlBlk.m_Cue.m_PlayMode == SoundParam.Cue.PlayMode.BGM) {
				// A loop source whose delayed start is still pending is a BGM loop part that
				// hasn't started yet. It is stopped, and resumeCue schedules it again.
				if (audioSrc.loop && m_PendingPlayID.Remove(audioSrc)) {
					// 再生開始前のループ部分は停止させる
					audioSrc.Stop();
					continue;
				}
				audioSrc.Pause();
				if (!audioSrc.loop) {	// ループしていないソースは再生位置を記録する
					// The intro's sample position is saved so resumeCue can work out how long
					// remains until the loop part should enter.
					ctrlBlk.m_PlayPosition = audioSrc.timeSamples;
				}
			} else {
				audioSrc.Pause();
			}
		}

		// 制御用ブロックのステートを変更
		ctrlBlk.m_State = ControlBlock.State.Pause;
	}

	/// <summary>
	/// Cueのレジューム
	/// </summary>
	private void resumeCue(ControlBlock ctrlBlk) {
		// Sets the state to Playing whenever the checks pass, even if the block was not paused,
		// although sources are touched only from Pause.
		if (ctrlBlk == null || ctrlBlk.m_ParentObject == null) {
			return;
		}

		// ポーズ可能チェック
		if (!ctrlBlk.m_Cue.m_Pause) {
			return;
		}

		AudioSource[] audioSrcs = null;

		// 状態が「ポーズ中」なら
		if (ctrlBlk.m_State == ControlBlock.State.Pause) {
			if (ctrlBlk.m_Cue.m_PlayMode == SoundParam.Cue.PlayMode.BGM) {
				// BGMはイントロ部分の再生位置に合わせてループ部分の再生を開始する

				// AudioSourceコンポーネント参照の取得
				audioSrcs = ctrlBlk.m_ParentObject.GetComponents<AudioSource>();
				if (audioSrcs.Length > 0 && audioSrcs != null) {
					foreach (AudioSource audioSrc in audioSrcs)
					{
						if (audioSrc.loop) {

							// ポーズ位置のオフセット
							float offsetTime = (float)ctrlBlk.m_PlayPosition / (float)audioSrc.clip.frequency;
							// The loop part waits the cue delay minus the intro time already
							// played. With a 20 s delay and an intro paused at sample 441000 of a
							// 44100 Hz clip, offset 10 s gives a 10 s wait; past the delay it
							// starts at once.
							float playDelay = ctrlBlk.m_Cue.m_Delay - offsetTime;

							if (playDelay < 0.0f) {
								playDelay = 0.0f;
							}
							playAudioSource(audioSrc, playDelay);

						} else {
							// イントロ部分は再生途中ならポーズした位置から再生させる
							if (!(audioSrc.timeSamples <= 0)) {
								// An intro with position 0 is not restarted, so an intro that
								// never began or already finished stays silent.
								audioSrc.Play();
							}
						}
					}
				}
			} else {
				// AudioSourceコンポーネント参照の取得
				audioSrcs = ctrlBlk.m_ParentObject.GetComponents<AudioSource>();
				if (audioSrcs.Length > 0 && audioSrcs != null) {
					for (int i = 0; i < audioSrcs.Length; i++)
					{
						// ポーズした位置から再生させる
						if (ctrlBlk.m_CurrentFileIndex < 0 || i == ctrlBlk.m_CurrentFileIndex) {
							audioSrcs[i].Play();
						}
					}
				}
			}
		}

		// 制御用ブロックのステートを変更
		ctrlBlk.m_State = ControlBlock.State.Playing;
	}

	/// <summary>
	/// キューの音量設定
	/// </summary>
	private void setCueVolume(string cueName, float volume, float fadeTime = 0f)
	{
		List<ControlBlock> ctrlBlks = ControlBlockManager.GetControlBlocks(cueName, -1);
		if (ctrlBlks == null) {
			return;
		}

		foreach (var ctrlBlk in ctrlBlks)
		{
			// The target is the cue's configured volume times the given factor, fading from the
			// block's current value; a base of 0.8 and a factor of 0.5 give 0.4.
			float value = ctrlBlk.m_Cue.m_Volume.m_Value * volume;
			setFade(ctrlBlk.m_ID, value, fadeTime);
		}
	}

	/// <summary>
	/// 発音中のキューのAudioSourceにバイパスフラグを設定
	/// </summary>
	private void setCueBypassEffect(string cueName, bool bypassFlag)
	{
		// Lookup by label with instance -1, so every live block of that label is affected.
		setCueBypassEffect(ControlBlockManager.GetControlBlocks(cueName, -1), bypassFlag) ;
	}

	/// <summary>
	/// 指定した制御単位リストの再生音源のAudioSourceにバイパスフラグを設定
	/// </summary>
	private static void setCueBypassEffect(List<ControlBlock> ctrlBlks, bool bypassFlag) {
		// Changes only sources that already exist; later plays take their bypass from playCue's
		// rules.
		if (ctrlBlks == null) {
			return;
		}

		for (int i=0; i<ctrlBlks.Count; ++i)
		{
			if (ctrlBlks[i].m_ParentObject == null) {
				continue;
			}

			// AudioSourceコンポーネント参照の取得
			AudioSource[] audioSrcs = ctrlBlks[i].m_ParentObject.GetComponents<AudioSource>();
			if (audioSrcs == null) {
				continue;
			}

			for (int j=0; j<audioSrcs.Length; ++j)
			{
				audioSrcs[j].bypassEffects = bypassFlag;
			}
		}
	}

	/// <summary>
	/// 再生中の判定
	/// </summary>
	private static bool isPlayingCue(int ctrlID) {
		// A paused block counts as playing so bus and ducking checks do not treat it as finished;
		// a block without a parent counts as stopped.
		ControlBlock ctrlBlk = ControlBlockManager.GetControlBlock(ctrlID);

		if (ctrlBlk == null) {
			return false;
		}

		// ポーズ中なら再生中と見なす
		if (ctrlBlk.m_State == ControlBlock.State.Pause) {
			return true;
		}

		// オブジェクトが無ければ停止と見なす
		if (ctrlBlk.m_ParentObject == null) {
			return false;
		}

		// AudioSourceコンポーネント参照の取得
		bool isPlaying = false;
		AudioSource[] audioSrcs = ctrlBlk.m_ParentObject.GetComponents<AudioSource>();
		if (audioSrcs.Length > 0 && audioSrcs != null) {
			foreach (AudioSource audioSrc in audioSrcs)
			{
				if (audioSrc.isPlaying) {
					isPlaying = true;
				}
			}
		}

		return isPlaying;
	}

	/// <summary>
	/// すべての発音体の停止
	/// </summary>
	private void stopAll(float fadeTime = 0f)
	{
		// An empty label with instance -1 returns every block, the same lookup updateControlBlock
		// uses.
		List<ControlBlock> ctrlBlks = ControlBlockManager.GetControlBlocks(string.Empty, -1);
		if (ctrlBlks == null) {
			return;
		}

		foreach (ControlBlock ctrlBlk in ctrlBlks)
		{
			// フェード時間指定あり
			if (fadeTime > 0.0f) {
				setFade(ctrlBlk.m_ID, 0.0f, fadeTime, true);
			} else {
				// 止める前の段階の停止指示処理
				preStopCue(ctrlBlk.m_ID);
			}
		}
	}

	/// <summary>
	/// ポーズ可能な発音体の一時停止
	/// </summary>
	private void pauseAll()
	{
		List<ControlBlock> ctrlBlks = ControlBlockManager.GetControlBlocks(string.Empty, -1);
		if (ctrlBlks == null) {
			return;
		}

		foreach (ControlBlock ctrlBlk in ctrlBlks)
		{
			// pauseCue repeats this pausable check, so non-pausable cues keep playing through a
			// pause.
			if (ctrlBlk.m_Cue.m_Pause) {
				pauseCue(ctrlBlk);
			}
		}
	}

	/// <summary>
	/// 全発音体の再生再開
	/// </summary>
	private void resumeAll()
	{
		// resumeCue returns early for non-pausable cues, so only pausable blocks change state.
		List<ControlBlock> ctrlBlks = ControlBlockManager.GetControlBlocks(string.Empty, -1);
		if (ctrlBlks == null) {
			return;
		}

		foreach (ControlBlock ctrlBlk in ctrlBlks)
		{
			this.resumeCue(ctrlBlk);
		}
	}

	/// <summary>
	/// カテゴリーの音量を設定する
	/// </summary>
	private void setCategoryVolume(SoundParam.Bus.Category category, float volume)
	{
		// No source is touched here; updateParam multiplies the new value into each playing source
		// on the next frame.
		m_CategoryVolume[(int)category] = volume;
	}

	/// <summary>
	/// カテゴリーに属するバスの発音を停止する
	/// </summary>
	private bool stopCategory(SoundParam.Bus.Category category, float fadeTime = 0f)
	{
		// Loops over bus numbers, so every bus whose category matches is stopped with the same
		// fade time.
		for (int i=0; i<m_BusParamNum; ++i)
		{
			if (m_Bus[i].m_Category == category)
			{
				stopBus(i, fadeTime);
			}
		}
		return true;
	}

	/// <summary>
	/// バスのミュート設定
	/// </summary>
	private void setBusMute(int busNo, bool muteFlag)
	{
		// Applied to running sources on the next updateParam and to new plays in playCue.
		m_Bus[busNo].m_IsMuted = muteFlag;
	}


	/// <summary>
	/// バスの音量の設定
	/// </summary>
	private bool setBusVolume(int busNo, float volume, float fadeTime = 0f)
	{
		// 0 selects volume in the fade type byte; it is OR-ed with the bus-target flag in
		// setBusParam.
		return setBusParam(busNo, volume, 0, fadeTime);
	}


	/// <summary>
	/// バスのピッチの設定
	/// </summary>
	private bool setBusPitch(int busNo, float pitch, float fadeTime = 0f)
	{
		// setFade accepts only volume for bus targets, so this pitch request adds no fade.
		return setBusParam(busNo, pitch, 1, fadeTime);
	}

	/// <summary>
	/// バスのパンの設定
	/// </summary>
	private bool setBusPan(int busNo, float pan, float fadeTime = 0f)
	{
		// As with pitch, setFade adds no fade for a bus pan request.
		return setBusParam(busNo, pan, 2, fadeTime);
	}

	/// <summary>
	/// バスのパラメータの設定
	/// </summary>
	private bool setBusParam(int busNo, float value, byte fadeType, float fadeTime = 0f)
	{
		// バスが見つからなかったら変更しない
		if (busNo < 0) {
			// Guards the -1 from getBusNo, so a misspelt bus name changes nothing.
			return false;
		}

		// A fade time of 0 still goes through the fade list; calcFadeParam applies the whole
		// change in one step on the next updateFade.
		setFade(busNo, value, fadeTime, false, (byte)((byte)SoundParam.Cue.FadeAttributes.TargetBus | fadeType));
		return true;
	}

	/// <summary>
	/// バスのバイパスフラグを設定
	/// </summary>
	private void setBusBypassEffect(int busNo, bool bypassFlag)
	{
		// The flag is kept on the bus so later plays honour it, and it is also pushed to every
		// source already playing on the bus.
		if (busNo < 0) {
			return;
		}

		// バスパラメータ更新
		m_Bus[busNo].m_BypassFX = bypassFlag;

		// 発音中のキューにも適用する
		setCueBypassEffect(ControlBlockManager.GetControlBlocks(busNo), bypassFlag);
	}

	/// <summary>
	/// バスの発音中のものを停める
	/// </summary>
	private bool stopBus(int busNo, float fadeTime = 0f)
	{
		// バスが見つからなかったら変更しない
		if (busNo < 0) {
			return false;
		}

		// A timed stop fades the bus volume itself to 0 with the stop flag; updateFadeStop then
		// stops the bus's blocks and puts the configured volume back once nothing on the bus is
		// sounding.
		if (fadeTime > 0f) {
			setFade(busNo, 0.0f, fadeTime, true, (byte)SoundParam.Cue.FadeAttributes.TargetBus);		// 音量0へのフェードアウト
		} else {
			// Without a fade each block goes through stopCue with 0, so a LoopEnd cue finishes its
			// pass and any other cue is pre-stopped.
			List<ControlBlock> ctrlBlks = ControlBlockManager.GetControlBlocks(busNo);
			if (ctrlBlks == null) {
				return false;
			}
			foreach (ControlBlock ctrlBlk in ctrlBlks)
			{
				this.stopCue(ctrlBlk.m_ID);
			}
		}

		return true;
	}

	/// <summary>
	/// バスの発音中かどうか
	/// </summary>
	private bool isPlayingBus(int busNo)
	{
		// True as soon as any block on the bus is playing or paused, per isPlayingCue.
		if (busNo < 0) {
			return false;
		}

		List<ControlBlock> ctrlBlks = ControlBlockManager.GetControlBlocks(busNo);
		if (ctrlBlks == null) {
			return false;
		}

		foreach (var ctrlBlk in ctrlBlks)
		{
			if (isPlayingCue(ctrlBlk.m_ID)) {
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// ダッキングを開始する
	/// </summary>
	private void startDucking(SoundParam.Cue.Ducking ducking)
	{
		// Ducking is a per-bus state machine: Off starts a bus fade down, Down and Up retarget the
		// running fade, and Keep holds.
		if (ducking.m_TargetBus < 0) {
			return;
		}

		switch (m_DuckingInfo[ducking.m_TargetBus].m_State)
		{
		case Ducking.State.VolumeKeep:			// 持続中
			break;
		case Ducking.State.VolumeDown:			// ダウン中
		case Ducking.State.VolumeUp:			// アップ中
			// 対象バスのフェードの値を操作します
			Fade fadeInfo = m_FadeInfo.Find(
				(fadeinfo) => fadeinfo.m_CtrlIDorBusNo == ducking.m_TargetBus
			);
			// Only a ducking fade can be retargeted; a stop fade on the bus is left alone.
			if (fadeInfo != null && !fadeInfo.m_IsStop) {
				fadeInfo.m_SourceValue = m_Bus[ducking.m_TargetBus].m_Volume;
				SoundParam.Bus busParam = GetBus(ducking.m_TargetBus);
				if (busParam == null) {
					break;
				}
				// The new target is measured from the configured bus volume, not the current one:
				// a base of 1.0 and a duck level of 0.3 give 0.3 even partway through a release.
				fadeInfo.m_TargetValue = busParam.m_Volume * ducking.m_TargetVolume;
				fadeInfo.m_Time = ducking.m_FadeInTime;
				m_DuckingInfo[ducking.m_TargetBus].m_State = Ducking.State.VolumeDown;
			}
			break;

		case Ducking.State.Off:		// なし
		// From Off, the bus fades from its current volume to that volume times the duck level. The
		// release time and level are stored only if the fade was accepted.
		default:
			// バスの音量を徐々にダウンさせる
			if (setBusVolume(ducking.m_TargetBus, m_Bus[ducking.m_TargetBus].m_Volume * ducking.m_TargetVolume, ducking.m_FadeInTime)) {
				m_DuckingInfo[ducking.m_TargetBus].m_State = Ducking.State.VolumeDown;
				m_DuckingInfo[ducking.m_TargetBus].m_ReleaseTime = ducking.m_FadeOutTime;
				m_DuckingInfo[ducking.m_TargetBus].m_TargetVolume = ducking.m_TargetVolume;
			}
			break;
		}
	}

	/// <summary>
	/// ダッキングを終了する
	/// </summary>
	private void endDucking(int busNo) {
		// Only a bus holding its ducked level is released; it fades back to its configured volume
		// over the stored release time, and updateFadeDucking turns VolumeUp into Off when that
		// fade ends.
		if (m_DuckingInfo[busNo].m_State == Ducking.State.VolumeKeep) {
			SoundParam.Bus bus = GetBus(busNo);
			if (setBusVolume(busNo, bus.m_Volume, m_DuckingInfo[busNo].m_ReleaseTime)) {
				m_DuckingInfo[busNo].m_State = Ducking.State.VolumeUp;
			}
		}
	}

	/// <summary>
	/// Runs after waitTime real seconds, so playCue can line the reset up with a BGM's pre-delay.
	/// </summary>
	private IEnumerator resetDuckingCoroutine(int busNo, float waitTime)
	{
		float targetTime = Time.realtimeSinceStartup + waitTime;
		while (Time.realtimeSinceStartup < targetTime) {
			yield return new WaitForEndOfFrame();
		}

		// Snaps the bus back to its configured volume and clears the ducking record without a
		// fade.
		SoundParam.Bus bus = GetBus(busNo);
		m_Bus[busNo].m_Volume = bus.m_Volume;
		m_DuckingInfo[busNo].m_State = Ducking.State.Off;
		m_DuckingInfo[busNo].m_ReleaseTime = 0f;

		// Only ducking fades for this number are dropped; stop fades keep running so a pending bus
		// stop still completes.
		for (int i=m_FadeInfo.Count-1; i>=0; i--)
		{
			if (m_FadeInfo[i].m_CtrlIDorBusNo == busNo && !m_FadeInfo[i].m_IsStop)
			{
				// 停止用ではないフェード情報を削除する
				m_FadeInfo.Remove(m_FadeInfo[i]);
			}
		}
	}

	/// <summary>
	/// ダッキング情報を初期の状態に戻す
	/// </summary>
	private void resetDucking(int busNo, float waitTime) {
		// Delegates to a coroutine so a reset can be timed to a BGM's pre-delay; a wait of 0 still
		// resets only after the coroutine's first check.
		StartCoroutine(resetDuckingCoroutine(busNo, waitTime));
	}

	/// <summary>
	/// True when this block no longer holds its target bus down: no ducking target, ducking already
	/// off, block no longer playing, or a stop fade running on the block.
	/// </summary>
	private bool isDuckingOff(ControlBlock ctrlBlk) {
		SoundParam.Cue cue = ctrlBlk.m_Cue;
		if (cue.m_Ducking.m_TargetBus < 0) {
			return true;
		}

		if (m_DuckingInfo[cue.m_Ducking.m_TargetBus].m_State == Ducking.State.Off) {
			return true;
		}

		if (!isPlayingCue(ctrlBlk.m_ID)) {
			return true;
		}

		Fade fadeInfo = m_FadeInfo.Find(
			(fadeinfo) => fadeinfo.m_CtrlIDorBusNo == ctrlBlk.m_ID
		);
		if (fadeInfo != null && fadeInfo.m_IsStop) {
			return true;
		}

		return false;
	}

	/// <summary>
	/// フェードを除く
	/// </summary>
	private void removeFade(int ctrlIDorBusNo, byte paramType) {
		// Removes only the first fade matching both number and parameter type.
		Fade fadeInfo = m_FadeInfo.Find(
			(fadeinfo) => (fadeinfo.m_CtrlIDorBusNo == ctrlIDorBusNo) && (fadeinfo.m_Type == paramType)
		);
		if (fadeInfo != null) {
			m_FadeInfo.Remove(fadeInfo);
		}
	}

	/// <summary>
	/// フェードの更新用データを作る
	/// </summary>
	private bool setFade(
		int ctrlIDorBusNo,
		float targetValue,
		float fadeTime,
		bool stopFlag = false,
		byte paramType = 0
	)
	{
		// Reads the start value from the live target so a fade always runs from where the value is
		// now. Unsupported target and parameter pairs return false without adding a fade.
		float sourceValue = 0.0f;

		switch (Fade.GetFadeTarget(paramType))
		{
		case SoundParam.Cue.FadeAttributes.TargetControl:
			ControlBlock ctrlBlk = ControlBlockManager.GetControlBlock(ctrlIDorBusNo);
			if (ctrlBlk == null) {
				return false;
			}
			switch (Fade.GetFadeParam(paramType))
			{
			case SoundParam.Cue.FadeAttributes.Volume:
				sourceValue = ctrlBlk.m_Params[(int)paramType];
				break;
			case SoundParam.Cue.FadeAttributes.Pitch:
				sourceValue = ctrlBlk.m_Params[(int)paramType];
				break;
			case SoundParam.Cue.FadeAttributes.Pan:
				sourceValue = ctrlBlk.m_Params[(int)paramType];
				break;
			default:
				return false;
			}
			break;

		case SoundParam.Cue.FadeAttributes.TargetBus:
			switch (Fade.GetFadeParam(paramType))
			{
			case SoundParam.Cue.FadeAttributes.Volume:
				sourceValue = m_Bus[ctrlIDorBusNo].m_Volume;
				break;
			default:
				return false;
			}
			break;

		default:
			return false;
		}

		// The new fade is appended even when another fade on the same target exists, so both can
		// step the value in the same frame.
		Fade fade = new Fade(ctrlIDorBusNo, fadeTime, sourceValue, targetValue, stopFlag, paramType);
		m_FadeInfo.Add(fade);

		return true;
	}

	/// <summary>
	/// フェードの処理を行う
	/// </summary>
	private static bool calcFadeParam(ref float current, Fade fadeInfo, float min, float max)
	{
		// Linear stepping on the DSP clock: each call adds (target - source) / time × seconds
		// since the last call. A fade from 1 to 0 over 0.5 s at 0.1 s frames moves -0.2 per frame
		// and ends on the fifth step.
		bool result = false;

		// フェード時間が0なら即時に値を設定する。
		if (fadeInfo.m_Time == 0.0f) {
			// A zero-length fade adds the whole difference in one call and then snaps to the
			// target below.
			current += fadeInfo.m_TargetValue - fadeInfo.m_SourceValue;
		} else {
			current += (fadeInfo.m_TargetValue - fadeInfo.m_SourceValue) / fadeInfo.m_Time
				* (float)(AudioSettings.dspTime - fadeInfo.m_AudioSettingsDspTime);
			fadeInfo.m_AudioSettingsDspTime = AudioSettings.dspTime;
		}

		current = Mathf.Clamp(current, min, max);

		// Completion means reaching or passing the target in the fade's direction; the value is
		// then snapped exactly to the target.
		if (fadeInfo.m_TargetValue > fadeInfo.m_SourceValue) {
			if (current >= fadeInfo.m_TargetValue) {
				current = fadeInfo.m_TargetValue;
				result = true;
			}
		}
		else
		{
			if (current <= fadeInfo.m_TargetValue) {
				current = fadeInfo.m_TargetValue;
				result = true;
			}
		}

		return result;
	}

	/// <summary>
	/// フェードの値を更新して終了したかを返す
	/// </summary>
	private bool updateFadeIsEnd(Fade fadeInfo) {
		bool fadeEnd = false;

		ControlBlock ctrlBlk = ControlBlockManager.GetControlBlock(fadeInfo.m_CtrlIDorBusNo);
		switch (Fade.GetFadeParam(fadeInfo.m_Type))
		{
		case SoundParam.Cue.FadeAttributes.Volume:
			switch (Fade.GetFadeTarget(fadeInfo.m_Type))
			{
			case SoundParam.Cue.FadeAttributes.TargetControl:
				if (ctrlBlk == null) {
					// The fade is dropped when its block has gone; fadeEnd stays false, so
					// updateFade takes no further action on it.
					m_FadeInfo.Remove(fadeInfo);
				} else {
					fadeEnd = calcFadeParam(
						ref ctrlBlk.m_Params[(int)SoundParam.Cue.FadeAttributes.Volume],
						fadeInfo,
						0.0f,
						1.0f
						);
				}
				break;

			// Bus fades have no block to check; the bus number indexes m_Bus directly and volume
			// is clamped to 0..1.
			case SoundParam.Cue.FadeAttributes.TargetBus:
				fadeEnd = calcFadeParam(
					ref m_Bus[fadeInfo.m_CtrlIDorBusNo].m_Volume,
					fadeInfo,
					0.0f,
					1.0f
					);
				break;

			default:
				break;
			}
			break;

		case SoundParam.Cue.FadeAttributes.Pitch:
			switch (Fade.GetFadeTarget(fadeInfo.m_Type))
			{
			case SoundParam.Cue.FadeAttributes.TargetControl:
				if (ctrlBlk == null) {
					m_FadeInfo.Remove(fadeInfo);
				} else {
					fadeEnd = calcFadeParam(
						ref ctrlBlk.m_Params[(int)SoundParam.Cue.FadeAttributes.Pitch],
						fadeInfo,
						SdConstant.MinPitch,
						SdConstant.MaxPitch
						);
				}
				break;
			default:
				break;
			}
			break;

		case SoundParam.Cue.FadeAttributes.Pan:
			switch (Fade.GetFadeTarget(fadeInfo.m_Type))
			{
			case SoundParam.Cue.FadeAttributes.TargetControl:
				if (ctrlBlk == null) {
					m_FadeInfo.Remove(fadeInfo);
				} else {
					fadeEnd = calcFadeParam(
						ref ctrlBlk.m_Params[(int)SoundParam.Cue.FadeAttributes.Pan],
						fadeInfo,
						SdConstant.MinPan,
						SdConstant.MaxPan
						);
				}
				break;
			default:
				break;
			}
			break;

		default:
			break;
		}

		return fadeEnd;
	}

	/// <summary>
	/// フェードの停止状態の処理を行う
	/// </summary>
	private void updateFadeStop(Fade fadeInfo) {
		switch (Fade.GetFadeTarget(fadeInfo.m_Type))
		{
		case SoundParam.Cue.FadeAttributes.TargetControl:
			// Once a block's volume reaches 0 it is handed to the normal stop path; marking the
			// fade Off gets it removed this frame.
			this.stopCue(fadeInfo.m_CtrlIDorBusNo, 0);
			fadeInfo.m_State = Fade.State.Off;
			break;
		case SoundParam.Cue.FadeAttributes.TargetBus:
			switch(fadeInfo.m_State)
			{
			case Fade.State.Off:
				break;

			// The fade stays in the list after stopping the bus, and on later frames its bus
			// volume is restored to the configured value once nothing on the bus is sounding.
			case Fade.State.End: // 終了していたら発音しているかどうかを判断
				if (!isPlayingBus(fadeInfo.m_CtrlIDorBusNo)) { // 再生していなかったらバスの音量を元に戻す
					SoundParam.Bus busParam = GetBus(fadeInfo.m_CtrlIDorBusNo);
					m_Bus[fadeInfo.m_CtrlIDorBusNo].m_Volume = busParam.m_Volume;
					fadeInfo.m_State = Fade.State.Off;
				}
				break;

			// First completion: stop everything on the bus and switch to End so the fade waits for
			// the sources to finish before restoring the volume.
			default: // バスを停止して終了状態にする
				stopBus(fadeInfo.m_CtrlIDorBusNo, 0.0f);
				fadeInfo.m_State = Fade.State.End;
				break;
			}
			break;

		default:
			break;
		}
	}

	/// <summary>
	/// フェードのダッキング処理を行う
	/// </summary>
	private void updateFadeDucking(Fade fadeInfo) {
		// A finished non-stop fade is always removed afterwards; this method only moves the
		// ducking state on.
		fadeInfo.m_State = Fade.State.Off;

		switch(Fade.GetFadeTarget(fadeInfo.m_Type)) {
		case SoundParam.Cue.FadeAttributes.TargetBus:
			switch (m_DuckingInfo[fadeInfo.m_CtrlIDorBusNo].m_State)
			{
			case Ducking.State.VolumeDown:
				// A negative release time ends ducking as soon as the fade down completes;
				// otherwise the bus holds its level until endDucking releases it.
				if (m_DuckingInfo[fadeInfo.m_CtrlIDorBusNo].m_ReleaseTime < 0f) {
					m_DuckingInfo[fadeInfo.m_CtrlIDorBusNo].m_State = Ducking.State.Off;
				} else {
					m_DuckingInfo[fadeInfo.m_CtrlIDorBusNo].m_State = Ducking.State.VolumeKeep;
				}
				break;
			case Ducking.State.VolumeUp:
				m_DuckingInfo[fadeInfo.m_CtrlIDorBusNo].m_State = Ducking.State.Off;
				m_DuckingInfo[fadeInfo.m_CtrlIDorBusNo].m_ReleaseTime = 0f;
				break;

			default:
				break;
			}
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// フェードをアップデートさせる
	/// </summary>
	private void updateFade() {
		// Walks from the end so Remove, here or inside updateFadeIsEnd, never shifts an element
		// that is still to be visited.
		for (int i=m_FadeInfo.Count-1; i>=0; i--)
		{
			Fade fadeInfo = m_FadeInfo[i];

			bool fadeEnd = updateFadeIsEnd(fadeInfo);

			if (!fadeEnd) {
				// フェードが終了していなかったら次へ
				continue;
			}

			// The stop flag from setFade decides the follow-up: stop fades end playback, and
			// others advance ducking.
			if (fadeInfo.m_IsStop) {
				// 停止用フェード
				updateFadeStop(fadeInfo);
			} else {
				// ダッキング用フェード
				updateFadeDucking(fadeInfo);
			}

			// フェードが終わっていたらリストから抜く
			if (fadeInfo.m_State == Fade.State.Off) {
				m_FadeInfo.Remove(fadeInfo);
			}
		}
	}

	/// <summary>
	/// コントロールブロックのアップデート
	/// </summary>
	private void updateControlBlock() {

		// バス毎のダッキング終了判定フラグ（trueで初期化）
		bool[] isBusFinishUpdate = new bool[m_DuckingInfo.Count];

		// Each bus starts assumed finished; any block still ducking that bus clears its flag, and
		// each block that checks a bus overwrites its flag, so the last one checked for a bus
		// decides.
		for (int i = 0; i < m_DuckingInfo.Count; i++) {
			isBusFinishUpdate[i] = true;
		}

		// Housekeeping in the manager runs before the list is fetched, so only the blocks it keeps
		// are updated this frame.
		ControlBlockManager.RemoveAllControlBlock();

		List<ControlBlock> ctrlBlkList = ControlBlockManager.GetControlBlocks(string.Empty, -1);
		if (ctrlBlkList != null) {
			for (int i=0; i<ctrlBlkList.Count; ++i)
			{
				ControlBlock ctrlBlk = ctrlBlkList[i];

				if (ctrlBlk == null) {
					continue;
				}

				// AudioSourceコンポーネント参照の取得
				AudioSource[] audioSrcs = ctrlBlk.m_ParentObject.GetComponents<AudioSource>();
				if (audioSrcs == null) {
					continue;
				}

				// 位置の追従
				updateSoundObjectPosition(ctrlBlk);

				// 制御ブロックのステートにより処理を判別する
				switch (ctrlBlk.m_State)
				{
				case ControlBlock.State.Reserved:
					updateControlBlockStateReserved(ctrlBlk);
					break;
				case ControlBlock.State.Preplay:		// 再生前
					updateControlBlockStatePrePlay(ctrlBlk, audioSrcs, isBusFinishUpdate);
					break;
				case ControlBlock.State.Playing:
					updateControlBlockStatePlay(ctrlBlk, audioSrcs, isBusFinishUpdate);
					break;
				case ControlBlock.State.Prestop:		// 停止指示から遅延して停止する
					updateControlBlockStatePreStop(ctrlBlk);
					break;
				case ControlBlock.State.Stopping:		// 停止中
					updateControlBlockStateStopping(ctrlBlk);
					break;
				case ControlBlock.State.Stopped:		// 停止済み
					updateControlBlockStateStopped(ctrlBlk);
					break;
				case ControlBlock.State.Pause:
					// 一時停止中
					updateControlBlockStatePause(ctrlBlk, audioSrcs);
					break;
				case ControlBlock.State.None:
				default:
					// なにもしない
					break;
				}
			}
		}

		// ダッキング対象の再生が無くなったバスのダッキングを終了する
		for (int i = 0; i < m_DuckingInfo.Count; i++) {
			// endDucking changes only buses holding a ducked level, so flags left true for buses
			// never ducked have no effect.
			if (isBusFinishUpdate[i] == true) {
				this.endDucking(i);
			}
		}
	}

	/// <summary>
	/// 制御ブロックのアップデート/再生の準備
	/// </summary>
	private void updateControlBlockStatePrePlay(ControlBlock ctrlBlk, AudioSource[] audioSrcs, bool[] isDuckingEnd)
	{
		// BGMはそのままPlaying状態にする
		if (ctrlBlk.m_Cue.m_PlayMode == SoundParam.Cue.PlayMode.BGM) {
			// BGM goes straight to Playing because its loop part may not start for some time,
			// while other cues wait until a source is heard.
			ctrlBlk.m_State = ControlBlock.State.Playing;
		} else if (audioSrcs.Length > 0 && audioSrcs != null) {
			// 再生が始まっていたらPlaying状態にする
			for (int i = 0; i < audioSrcs.Length; i++) {
				if (audioSrcs[i].isPlaying) {
					ctrlBlk.m_State = ControlBlock.State.Playing;
					break;
				}
			}
		}

		// ダッキング情報判定
		if (ctrlBlk.m_Cue.m_Ducking.m_TargetBus > 0) {
			// Same check as updateDucking, applied while the block is still starting.
			isDuckingEnd[ctrlBlk.m_Cue.m_Ducking.m_TargetBus] = isDuckingOff(ctrlBlk);
		}
	}
	
	/// <summary>
	/// 各ソースのパラメータの更新
	/// </summary>
	private void updateParam(ControlBlock ctrlBlk, AudioSource[] audioSrcs)
	{
		// Recomputes each source's volume and pitch every frame from the block's parameters and
		// current bus and category values, so fades and settings changes reach sounds already
		// playing.
		for (int i = 0; i < audioSrcs.Length; i++) {
			AudioSource audioSrc = audioSrcs[i];

			// Same chain as setPlayParameterForAudioSource — output bus, master when different,
			// then category unless Master — but without the clamp.
			float volume = ctrlBlk.m_Params[(int)SoundParam.Cue.FadeAttributes.Volume];

			// ボリューム
			volume *= m_Bus[ctrlBlk.m_Cue.m_OutputBus].m_Volume;	// 出力するバス
			if (ctrlBlk.m_Cue.m_OutputBus != SoundParam.Bus.MASTER) {
				volume *= m_Bus[SoundParam.Bus.MASTER].m_Volume;
			}
			if ((int)m_Bus[ctrlBlk.m_Cue.m_OutputBus].m_Category != (int)SoundParam.Bus.Category.Master) {
				volume *= m_CategoryVolume[(int)(m_Bus[ctrlBlk.m_Cue.m_OutputBus].m_Category)];
			}
			audioSrc.volume = volume;

			// MUTE
			audioSrc.mute = m_Bus[ctrlBlk.m_Cue.m_OutputBus].m_IsMuted;

			// Pitch is scaled by the output bus pitch and, when that is not master, by the master
			// bus pitch as well.
			float pitch = ctrlBlk.m_Params[(int)SoundParam.Cue.FadeAttributes.Pitch];

			// ピッチ
			pitch *= m_Bus[ctrlBlk.m_Cue.m_OutputBus].m_Pitch;		// 出力するバス
			if (ctrlBlk.m_Cue.m_OutputBus != SoundParam.Bus.MASTER) {
				pitch *= m_Bus[SoundParam.Bus.MASTER].m_Pitch;
			}
			audioSrc.pitch = pitch;

			// 3D sources get their placement from the spatial settings, so the pan parameter is
			// written only for 2D sources.
			if (ctrlBlk.m_Cue.m_Is3DSound) {
				// 3Dでは無視する
			} else {
				// パン（2D時）
				audioSrc.pan = ctrlBlk.m_Params[(int)SoundParam.Cue.FadeAttributes.Pan];
			}
		}
	}

	/// <summary>
	/// ダッキング状態の更新
	/// </summary>
	private void updateDucking(ControlBlock ctrlBlk, bool[] isDuckingEnd)
	{
		// ダッキング情報判定
		if (ctrlBlk.m_Cue.m_Ducking.m_TargetBus > 0) {
			// Reports whether this block has stopped holding its target bus down;
			// updateControlBlock releases the bus when no block still holds it.
			isDuckingEnd[ctrlBlk.m_Cue.m_Ducking.m_TargetBus] = isDuckingOff(ctrlBlk);
		}
	}

	/// <summary>
	/// ソースの繰り返し再生
	/// </summary>
	private static void updateLoop(ControlBlock ctrlBlk, AudioSource[] audioSrcs) {

		// ループ設定が1以上（特定回数の繰り返し）の場合
		int loopSourceIndex = 0;
		// Only source 0 is watched for counted loops; a drop in its sample position means it
		// wrapped to the start.
		if (ctrlBlk.m_Cue.m_Loop > 0) {
			// ループ回数に達したら繰り返さない設定にする
			if (ctrlBlk.m_LoopCount == ctrlBlk.m_Cue.m_Loop - 1) {
				// With m_Loop of 3 and the count starting at 0: after two wraps the count is 2,
				// looping is switched off, and the third pass plays to its end.
				audioSrcs[loopSourceIndex].loop = false;
			}

			// 再生位置が戻っていたらループしたと判定する
			if (ctrlBlk.m_PlayPosition > audioSrcs[loopSourceIndex].timeSamples) {
				ctrlBlk.m_LoopCount++;
			}

			ctrlBlk.m_PlayPosition = audioSrcs[loopSourceIndex].timeSamples;
		} else if (ctrlBlk.m_Cue.m_Loop == -1/* ストップするまでの全ループ*/) {

			// For endless loops a stop with LoopEnd sets the count to -1, and the current pass
			// becomes the last.
			if (ctrlBlk.m_LoopCount == -1) {	// 停止指示があったら
				// 繰り返さない設定にする
				audioSrcs[loopSourceIndex].loop = false;
			}
		}
	}

	/// <summary>
	/// ソースの連続再生アップデート
	/// </summary>
	private void updateIsPlayingSeqLoop(ControlBlock ctrlBlk, AudioSource[] audioSrcs) {

		// Runs when every source of a multi-file endless cue has gone silent and chooses the next
		// file or files to start.
		int loopSourceIndex = 0;
		switch (ctrlBlk.m_Cue.m_PlayMode)
		{
		case SoundParam.Cue.PlayMode.Random:
			loopSourceIndex = UnityEngine.Random.Range(0, ctrlBlk.m_Cue.m_FileNum);

			// ランダムバリエーションを再計算して再設定
			calcRandomParameter(ctrlBlk.m_Cue, ref ctrlBlk.m_Params);
			setPlayParameterForAudioSource(audioSrcs[loopSourceIndex], ctrlBlk.m_Cue, ctrlBlk.m_Params);
			break;

		case SoundParam.Cue.PlayMode.Shuffle:
			loopSourceIndex = UnityEngine.Random.Range(0, ctrlBlk.m_Cue.m_FileNum);
			// Picks again until the index differs from the last file; updateIsPlaying calls this
			// only for cues with more than one file, so the loop can end.
			if (ctrlBlk.m_CurrentFileIndex >= 0) {
				// 今再生したファイル以外を再生する
				while(loopSourceIndex == ctrlBlk.m_CurrentFileIndex)
				{
					loopSourceIndex = UnityEngine.Random.Range(0, ctrlBlk.m_Cue.m_FileNum);
				}
			}

			// ランダムバリエーションを再計算して再設定
			calcRandomParameter(ctrlBlk.m_Cue, ref ctrlBlk.m_Params);
			setPlayParameterForAudioSource(audioSrcs[loopSourceIndex], ctrlBlk.m_Cue, ctrlBlk.m_Params);
			break;

		case SoundParam.Cue.PlayMode.Continuous:
			// Steps to the next file and wraps: with 3 files, index 2 goes back to 0.
			loopSourceIndex = ctrlBlk.m_CurrentFileIndex;

			if (++loopSourceIndex >= ctrlBlk.m_Cue.m_FileNum) {
				loopSourceIndex = 0;
			}

			break;

		case SoundParam.Cue.PlayMode.Layer:		// レイヤーは全ファイルを再生する
			loopSourceIndex = -1;
			break;

		case SoundParam.Cue.PlayMode.BGM:
			break;

		case SoundParam.Cue.PlayMode.None:
		default:
			// なにもしない
			break;
		}

		// Stored so Shuffle can avoid a repeat, Continuous can step on, and resumeCue knows which
		// source to restart.
		ctrlBlk.m_CurrentFileIndex = loopSourceIndex;

		// 連続再生時、対象AudioClipをセットして再生
		for (int i = 0; i < ctrlBlk.m_Cue.m_FileNum; i++) {
			// BGM以外は対象のファイルを再生する（レイヤーは全ファイル）
			if (ctrlBlk.m_Cue.m_PlayMode != SoundParam.Cue.PlayMode.BGM) {
				if (loopSourceIndex < 0 || i == loopSourceIndex) {
					// Clips are fetched by the plain file name, without any label suffix, and
					// started after the cue's delay.
					AudioClip audioClip = LoadManager.GetAudioClip(ctrlBlk.m_Cue.m_Files[i]);
					if (audioClip != null) {
						audioSrcs[i].clip = audioClip;
						playAudioSource(audioSrcs[i], ctrlBlk.m_Cue.m_Delay);
					}
				}
			}
		}
	}

	/// <summary>
	/// ソースの単発再生終了時のアップデート
	/// </summary>
	private void updateIsPlayingOneshot(ControlBlock ctrlBlk, AudioSource[] audioSrcs) {
		// 連続再生ならファイルリストのなかで順に移動する
		if (ctrlBlk.m_Cue.m_PlayMode == SoundParam.Cue.PlayMode.Continuous &&
			(++ctrlBlk.m_CurrentFileIndex < ctrlBlk.m_Cue.m_FileNum)) {

			// Continuous cues advance one file each time a file ends; when the index passes the
			// last file, the other branch ends the cue.
			AudioClip clip = LoadManager.GetAudioClip(ctrlBlk.m_Cue.m_Files[ctrlBlk.m_CurrentFileIndex]);
			if (clip != null) {
				audioSrcs[ctrlBlk.m_CurrentFileIndex].clip = clip;
				playAudioSource(audioSrcs[ctrlBlk.m_CurrentFileIndex], ctrlBlk.m_Cue.m_Delay);
			}
		} else {

			// Reverb and echo leave a tail after the clip ends, so the stop is delayed to let it
			// ring out when any source runs through the effects.
			AudioReverbFilter reverb = ctrlBlk.m_ParentObject.GetComponent<AudioReverbFilter>();
			AudioEchoFilter echo = ctrlBlk.m_ParentObject.GetComponent<AudioEchoFilter>();

			float maxClipLength = 0.0f;		// 停止までの待ち時間

			// Without a reverb or echo filter the block moves straight to Stopped and is torn down
			// next frame.
			if ((reverb != null) || (echo != null)) {	// 残響効果があるフィルター
				bool isBypass = true;
				for (int i = 0; i < audioSrcs.Length; i++) {
					if (!audioSrcs[i].bypassEffects) {
						isBypass = false;
						if (audioSrcs[i].clip.length > maxClipLength) {
							maxClipLength = audioSrcs[i].clip.length;
						}
					}
				}

				// エフェクトが掛かっている場合は残響が終わるまで停止を待つ
				if (!isBypass) {
					// フィルターの残響時間を算出
					float reverbTime = 0.0f;
					float echoTime = 0.0f;

					if (reverb != null) {
						reverbTime = reverb.decayTime;
					}

					// Echo tail length: multiply the wet level by the decay ratio once per repeat,
					// adding one delay in seconds each time, until it drops to 0.01. Wet 1.0,
					// ratio 0.5 and 500 ms reach 0.0078 after seven repeats, which gives 3.5 s.
					if (echo != null) {
						float wetLevel = echo.wetMix;

						// 0.01以下に減衰するまでの時間を計算
						while(wetLevel > 0.01f)
						{
							wetLevel *= echo.decayRatio;
							echoTime += echo.delay/1000.0f;
						}
					}

					// The longer of the reverb decay and the echo tail becomes the wait before the
					// sources are stopped.
					if (reverbTime >= echoTime) {
						maxClipLength = reverbTime;
					} else {
						maxClipLength = echoTime;
					}

					// The block reuses the Prestop timer, so updateControlBlockStatePreStop stops
					// the sources once the tail time has passed on the DSP clock.
					ctrlBlk.m_StopCount = AudioSettings.dspTime;
					ctrlBlk.m_StopWaitTime = maxClipLength;
					ctrlBlk.m_State = ControlBlock.State.Prestop;
				} else {
					ctrlBlk.m_State = ControlBlock.State.Stopped;
				}
			} else {
				ctrlBlk.m_State = ControlBlock.State.Stopped;
			}
		}
	}

	/// <summary>
	/// ソースの再生の終了判定
	/// </summary>
	private void updateIsPlaying(ControlBlock ctrlBlk, AudioSource[] audioSrcs) {
		// Acts only once every source has gone silent. Endless multi-file cues restart with the
		// next file; cues with a loop setting of 0 or more take the one-shot path. A single-file
		// endless cue never reaches either branch because its source loops.
		if (!isPlayingCue(ctrlBlk.m_ID)) {		// 発音終了かのチェック
			// プレイモードの効果
			if (ctrlBlk.m_Cue.m_FileNum > 1 && ctrlBlk.m_Cue.m_Loop == -1/* ストップするまで */) {
				updateIsPlayingSeqLoop(ctrlBlk, audioSrcs);
			} else if(ctrlBlk.m_Cue.m_Loop >= 0) {
				updateIsPlayingOneshot(ctrlBlk, audioSrcs);
			}
		}
	}

	/// <summary>
	/// 再生中の状態の更新/パラメータ更新、ダッキング、ループ、再生終了判定
	/// </summary>
	private void updateControlBlockStatePlay(ControlBlock ctrlBlk, AudioSource[] audioSrcs, bool[] isDuckingEnd)
	{
		// エフェクトパラメータ更新
		if (m_Bus[ctrlBlk.m_Cue.m_OutputBus].m_FXType == SoundParam.FX.Type.Chorus) {
			// While playing, the chorus depth moves 0.01 per frame toward the configured depth, so
			// it settles into a small oscillation around that value.
			AudioChorusFilter chorus = ctrlBlk.m_ParentObject.GetComponent<AudioChorusFilter>();
			if (chorus != null) {
				// GetChorus returns null for a bus effect index outside the chorus table.
				if (GetChorus(m_Bus[ctrlBlk.m_Cue.m_OutputBus].m_FXID).m_Depth > chorus.depth) {
					chorus.depth += 0.01f;
				} else {
					chorus.depth -= 0.01f;
				}
			}
		}

		// 各ソースにおけるパラメータの更新
		updateParam(ctrlBlk, audioSrcs);

		// ダッキング
		updateDucking(ctrlBlk, isDuckingEnd);

		// ソースの繰り返し再生
		updateLoop(ctrlBlk, audioSrcs);

		// 再生終了判定
		updateIsPlaying(ctrlBlk, audioSrcs);
	}

	/// <summary>
	/// 制御ブロックのアップデート/停止指示後の処理
	/// </summary>
	private void updateControlBlockStatePreStop(ControlBlock ctrlBlk) {
		// The wait is either the 0.01 s from preStopCue or the reverb and echo tail from
		// updateIsPlayingOneshot.
		if (AudioSettings.dspTime - ctrlBlk.m_StopCount >= ctrlBlk.m_StopWaitTime) {
			stopAudioSource(ctrlBlk.m_ID);
			ctrlBlk.m_State = ControlBlock.State.Stopping;
		}
	}

	/// <summary>
	/// 制御ブロックのアップデート/ポーズ中の処理
	/// </summary>
	private static void updateControlBlockStatePause(ControlBlock ctrlBlk, AudioSource[] audioSrcs)
	{
		// 再生が再開されていたらPlaying状態に戻す
		for (int j = 0; j < audioSrcs.Length; j++) {
			// A block returns to Playing only once something restarts one of its sources, such as
			// resumeCue or a delayed start.
			if (audioSrcs[j].isPlaying) {
				ctrlBlk.m_State = ControlBlock.State.Playing;
				break;
			}
		}
	}

	/// <summary>
	/// 制御ブロックのアップデート/停止中の処理
	/// </summary>
	private void updateControlBlockStateStopping(ControlBlock ctrlBlk) {
		// Waits for the sources to report silent after Stop before the block is handed to
		// teardown.
		if (!isPlayingCue(ctrlBlk.m_ID)) {
			ctrlBlk.m_State = ControlBlock.State.Stopped;
		}
	}

	/// <summary>
	/// 制御ブロックのアップデート/停止済みの処理
	/// </summary>
	private void updateControlBlockStateStopped(ControlBlock ctrlBlk) {
		// Static slots are stripped and renamed; dynamic objects are destroyed.
		destroySoundObject(ctrlBlk.m_ID);
	}

	/// <summary>
	/// A block held back by the BGM pre-delay becomes Playing once its delayed start has sounded.
	/// </summary>
	private void updateControlBlockStateReserved(ControlBlock ctrlBlk)
	{
		if (isPlayingCue(ctrlBlk.m_ID)) {
			ctrlBlk.m_State = ControlBlock.State.Playing;
		}
	}

	/// <summary>
	/// 位置情報のアップデート
	/// </summary>
	private static void updateSoundObjectPosition(ControlBlock ctrlBlk) {
		// Copies the source object's position every frame. A pooled static slot moves too and
		// keeps its last position after release.
		if (ctrlBlk.m_SourceObject != null) {
			// 位置追従
			ctrlBlk.m_ParentObject.transform.position = ctrlBlk.m_SourceObject.transform.position;
		}
	}

	//-----------------------------------------------------
	/// <summary>
	/// アプリ固有処理
	/// </summary>
	//-----------------------------------------------------
	private static string getBattleBGMLabel(int bgmID)
	{
		// A negative ID gives an empty label, which PlayBGM rejects with -1.
		if (bgmID < 0) {
			return string.Empty;
		}

		// ID 12 gives "BGM_Battle_[SUFFIX]0012"; playCue looks up "BGM_Battle_[SUFFIX]" and adds
		// "0012" to each file name.
		return "BGM_Battle_[SUFFIX]" + bgmID.ToString("D4");
	}

	/// <summary>
	/// Applies the saved BGM and SE volumes at startup through the SysGame.Sound instance.
	/// </summary>
	private static void startApp()
	{
		// セーブデータからサウンドボリューム設定を取得する

		// BGM
		string bgmKey = DRCommonUIUtility.BGMSaveKey;
		// A missing key is written as 1, so the key exists from the first run on.
		if(!DRPlayerPrefs.HasKey(bgmKey))
			DRPlayerPrefs.SetFloat(bgmKey, 1f);	// 値が無い場合はセットだけしておく
		float bgmVolume = DRPlayerPrefs.GetFloat(bgmKey);
		// An out-of-range saved value is used as 1 for this run but is not written back.
		if(bgmVolume < 0f || bgmVolume > 1f) bgmVolume = 1f;
		SysGame.Sound.SetBGMVolume(bgmVolume);

		// SE
		string seKey = DRCommonUIUtility.SESaveKey;
		if(!DRPlayerPrefs.HasKey(seKey))
			DRPlayerPrefs.SetFloat(seKey, 1f);	// 値が無い場合はセットだけしておく
		float seVolume = DRPlayerPrefs.GetFloat(seKey);
		if(seVolume < 0f || seVolume > 1f) seVolume = 1f;
		SysGame.Sound.SetSEVolume(seVolume);
	}

	//-----------------------------------------------------
	/// <summary>
	/// public
	/// </summary>
	//-----------------------------------------------------
	/// <summary>
	/// バトルBGM再生
	/// </summary>
	public int PlayBGM(int bgmID)
	{
		// Even IDs play at 0.75 of the cue volume and odd IDs at full volume: ID 4 gives 0.75 and
		// ID 5 gives 1.
		float VolumeMagnificationFactor = 1f;

		// BGMによって音量を補正する。
		if( 0 == bgmID % 2 )
		{
			VolumeMagnificationFactor = 0.75f;
		}

		return PlayBGM(getBattleBGMLabel(bgmID), VolumeMagnificationFactor);
	}
	
	/// <summary>
	/// 勝利BGM再生
	/// </summary>
	public int PlayWinBGM(int bgmID)
	{
		// ID 7 gives "BGM_Battle_Win_[SUFFIX]0007". Unlike PlayBGM(int), a negative ID is not
		// checked here before the label is built.
		return PlayBGM("BGM_Battle_Win_[SUFFIX]" + bgmID.ToString("D4"), 1f);
	}
	
	/// <summary>
	/// BGM再生
	/// </summary>
	public int PlayBGM(string cueName, float prgVolume = 1.0f)
	{
		// An empty label returns -1 before Play is called.
		if (string.IsNullOrEmpty(cueName)) {
			return -1;
		}
		SdDebug.Log("PlayBGM: SndLabel=" + cueName + ", PrgVolume=" + prgVolume);
		
		// BGM played through here always has effect bypass turned on once it starts, whatever the
		// cue or bus says.
		bool bypassFxFlag = true;
		
		int ctrlID = Play(cueName, null, prgVolume, 1.0f, 0f, 0f);
		
		setCueBypassEffect(cueName, bypassFxFlag);
		
		return ctrlID;
	}


	/// <summary>
	/// SE再生
	/// </summary>
	public int PlaySE(string cueName, GameObject parentObj = null, float delay = 0f)
	{
		// SEs play with unit volume and pitch and centre pan; only the delay comes from the
		// caller.
		if( string.IsNullOrEmpty(cueName) )
		{
			return -1;
		}
		
		float _delay = delay;
		return Play(cueName, parentObj, 1.0f, 1.0f, 0.0f, _delay);
	}

	/// <summary>
	/// 味方用ボイス再生
	/// </summary>
	public int PlayVoicePlayer (DRData.EVoiceType voiceType, string cueName, GameObject playerObject, DRData.DRDataPlayerUnitInstance playerUnitData)
	{
		// Without unit data nothing plays and -1 is returned.
		if (playerUnitData == null) return -1;

		// ボイスがあった場合音源を差し替え
		var voiceData = playerUnitData.PlayerUnitBase.GetVoiceRandom(voiceType);

		// When the unit has a voice for this type: with the option on, that voice plays instead of
		// the class voice; with it off, a voice entry without an ID cancels the whole call.
		if (voiceData != null)
		{
			if (DRBattleUtility.Inst.IsPlayVoiceFromReductionOption)
			{
				// ユニット固有のボイスを再生する
				return PlayUnitVoice(voiceData, playerObject);
			}
			else
			{
				// ボイスIDが無い場合は再生しない
				if (!voiceData.HasVoiceID) return -1;
			}
		}

		// Falls back to the shared class voice; a null label means no fallback.
		if (cueName != null)
		{
			// クラス別の共通音源を再生する
			DRData.EClass eClass = playerUnitData.Class;
			
			// 人型の場合はKnightとして扱う
			if (playerUnitData.IsHumanoid) eClass = DRData.EClass.Knight;
			
			// Player voices pass size M, but PlayVoice appends size suffixes for enemies only, so
			// the size has no effect here.
			return PlayVoice(cueName, playerObject, isPlayer: true, unitSize: DRData.EUnitSize.M, unitClass: eClass);
		}

		return -1;
	}

	/// <summary>
	/// 敵用ボイス再生
	/// </summary>
	public int PlayVoiceEnemy (DRData.EVoiceType voiceType, string cueName, GameObject enemyObject, DRData.DRDataEnemyUnit enemyUnitData, int sortOrder)
	{
		// Same order as PlayVoicePlayer: unit voice first, then the shared class voice with the
		// enemy's size.
		if (enemyUnitData == null) return -1;

		// ボイスがあった場合音源を差し替え
		var voiceData = enemyUnitData.GetVoiceRandom(voiceType);

		if (voiceData != null)
		{
			if (DRBattleUtility.Inst.IsPlayVoiceFromReductionOption)
			{
				// ユニット固有のボイスを再生する
				return PlayUnitVoice(voiceData, enemyObject);
			}
			else
			{
				// ボイスIDが無い場合は再生しない
				if (!voiceData.HasVoiceID) return -1;
			}
		}
		if (cueName != null)
		{
			// クラス別の共通音源を再生する
			DRData.EClass eClass = enemyUnitData.Class;
			
			// 人型の場合はKnightとして扱う
			if (enemyUnitData.IsHumanoid) eClass = DRData.EClass.Knight;

			//ミミック対応
			var isMimic = false;
			// These four sort orders are the only ones that set isMimic, which PlayVoice reads
			// only for the treasure-chest classes.
			if(sortOrder == 9995 ||
			   sortOrder == 9996 || 
			   sortOrder == 9997 ||
			   sortOrder == 9998)
			{
				isMimic = true;
			}
			return PlayVoice(cueName, enemyObject, false, eClass, enemyUnitData.Size, isMimic);
		}

		return -1;
	}

	/// <summary>
	/// ユニットボイス再生
	/// </summary>
	public int PlayUnitVoice(DRData.DRDataVoice voiceData, GameObject parentObj = null)
	{
		// ボイスIDが無い場合は再生しない
		if (!voiceData.HasVoiceID) return -1;
		
		// Voice ID 123 gives "VO_Unit_[SUFFIX]000123", which playCue splits into the table key
		// "VO_Unit_[SUFFIX]" and the file suffix "000123".
		var cueName = "VO_Unit_[SUFFIX]" + voiceData.VoiceID.ToString("D6");

		return PlaySE(cueName, parentObj, voiceData.Delay);
	}
	/// <summary>
	/// ユニットボイス停止
	/// </summary>
	public void StopUnitVoice(DRData.DRDataVoice voiceData)
	{
		// ボイスIDが無い場合は何もしない
		if (!voiceData.HasVoiceID) return;

		// The suffix is stripped again by stopCue, so this stops every unit voice playing under
		// that label, not just this voice.
		var cueName = "VO_Unit_[SUFFIX]" + voiceData.VoiceID.ToString("D6");

		StopSE(cueName, FadeTimeType.None);
	}
	
	private int PlayVoice (string cueName, GameObject parentObj = null, bool isPlayer = true, DRData.EClass unitClass = DRData.EClass.Knight, DRData.EUnitSize unitSize = DRData.EUnitSize.M, bool IsMimic = false)
	{
		// The class picks a name part, and for enemies the size adds a second one. An enemy Beast
		// of size L turns "VO_Atk" into "VO_Atk_Bst_L".
		switch ((int) unitClass)
		{
			//人型
			case (int) DRData.EClass.Wizard:
			case (int) DRData.EClass.Samurai:
			case (int) DRData.EClass.Knight:
			case (int) DRData.EClass.Ninja:
				cueName += "_Hmn";
				break;
			//獣
			case (int) DRData.EClass.Beast:
				cueName += "_Bst";
				break;
			//天使
			case (int) DRData.EClass.Angel:
				cueName += "_Ang";
				break;
			//悪魔
			case (int) DRData.EClass.Demon:
				cueName += "_Dvl";
				break;
			//ゴブリン
			case (int) DRData.EClass.Golem:
				cueName += "_Glm";
				break;
			//ドラゴン
			case (int) DRData.EClass.Dragon:
				cueName += "_Drg";
				break;
			//宝箱
			case (int) DRData.EClass.ReinforcementSacrifice:
			case (int) DRData.EClass.GoldSacrifice:
			case (int) DRData.EClass.EventSacrifice:
				// For the chest classes the mimic flag picks between two different name parts.
				if (IsMimic)
					cueName += "_Mmc";
				else
					cueName += "_Mtr00";
				break;
			//素材
			case (int) DRData.EClass.EvolutionSacrificeA:
			case (int) DRData.EClass.EvolutionSacrificeB:
			case (int) DRData.EClass.EvolutionSacrificeC:
			case (int) DRData.EClass.EvolutionSacrificeD:
				cueName += "_Mtr01";
				break;
			default:
				// 対応する音源が存在しない
				Debug.LogWarning("[SND] Invalid Class. ( Class = " + unitClass.ToString() + " )");
				// A class without a voice set logs a warning and plays nothing.
				return -1;
		}

		//敵はサイズ別の音源を使う
		if (!isPlayer)
		{
			// Only enemies get a size part; an unknown size adds none.
			switch ((int) unitSize)
			{
				case (int) DRData.EUnitSize.S:
					cueName += "_S";
					break;
				case (int) DRData.EUnitSize.M:
					cueName += "_M";
					break;
				case (int) DRData.EUnitSize.L:
					cueName += "_L";
					break;
				case (int) DRData.EUnitSize.LL:
					cueName += "_LL";
					break;
				default:
					break;
			}
		}

		return PlaySE(cueName, parentObj, 0.0f);
	}
	/// <summary>
	/// バトル開始
	/// </summary>
	public void StartBattle()
	{
		// Battle-related buses are put back to their configured volumes, undoing the zero volume
		// left by GiveupBattle or a mute.
		int[] busNoList = {
			getBusNo("SE_BTL"),
			getBusNo("SE"),
			getBusNo("SE_DEMO"),
			getBusNo("VOICE_ENM"),
			getBusNo("VOICE_PLY")
		};

		foreach (int busNo in busNoList)
		{
			// GetBus returns null for the -1 that getBusNo gives a missing name, so every name in
			// the list must exist in param_bus.
			setBusVolume(busNo, GetBus(busNo).m_Volume);
		}
	}

	/// <summary>
	/// バトル終了
	/// </summary>
	public void EndBattle()
	{
		// Fades the battle SE bus out over 0.5 s and stops it; updateFadeStop restores its volume
		// once it is silent.
		stopBus(getBusNo("SE_BTL"), 0.5f);
	}

	/// <summary>
	/// 勝敗演出しない挙動用のサウンドリセット
	/// </summary>
	public void GiveupBattle()
	{
		int[] busNoList = {
			getBusNo("SE_BTL"),
			getBusNo("SE"),
			getBusNo("SE_DEMO"),
			getBusNo("VOICE_ENM"),
			getBusNo("VOICE_PLY")
		};

		foreach (int busNo in busNoList)
		{
			// Volume goes to 0 before the stop; it stays at 0 until StartBattle puts the
			// configured volumes back.
			setBusVolume(busNo, 0);
			stopBus(busNo);
		}

		// Turns the BGM and jingle effects off by setting bypass on those buses.
		SetMusicFilter(false);
	}

	/// <summary>
	/// ゲームオーバー
	/// </summary>
	public void GameOver()
	{
		// BGMを変更する
		setBusVolume(getBusNo("SE_BTL"), 0f, 0.5f);
		// PlayBGM handles any BGM already on the bus: a different one is faded out and the new one
		// starts after the pre-delay.
		PlayBGM("BGM_Battle_Gameover");
	}

	/// <summary>
	/// 神スキルを発動中に呼ぶ
	/// </summary>
	public void SetActiveGodSkill( bool isActive )
	{
		// The battle SE bus fades over this time; the BGM change is set directly and reaches
		// sources on the next frame.
		const float fadTime = 1.0f;

		// 戦闘音量変更
		int busSEBTL = getBusNo("SE_BTL");

		float setBGMVolume, setSEVolume;

		if (isActive) 
		{
			// 無音状態まで変更する
			setSEVolume = 0.0f;

			// 現在の音量を記憶して半分にする
			m_TempBGMVol = m_CategoryVolume[(int)SoundParam.Bus.Category.BGM];
			// Calling with true twice saves the already halved value: 1.0 becomes 0.5, then 0.25,
			// and false restores 0.5.
			setBGMVolume = m_TempBGMVol * 0.5f;
		}
		else
		{
			// 通常の音量に戻す
			setSEVolume = GetBus(busSEBTL).m_Volume;

			// 変更した音量を戻す
			setBGMVolume = m_TempBGMVol;
		}

		// 音量を設定する
		setBusVolume(busSEBTL, setSEVolume, fadTime);
		// Category volume, not bus volume, so every BGM-category bus is affected.
		setCategoryVolume(SoundParam.Bus.Category.BGM, setBGMVolume);
	}
	
	/// <summary>
	/// 戦闘一時停止
	/// </summary>
	public void PauseBattle()
	{
		// The filter is turned on before the sounds pause; ResumeBattle undoes both.
		SetMusicFilter(true);
		Pause();
	}

	/// <summary>
	/// 戦闘再開
	/// </summary>
	public void ResumeBattle()
	{
		SetMusicFilter(false);
		Resume();
	}
	
	/// <summary>
	/// 音楽フィルターのフラグ
	/// </summary>
	public void SetMusicFilter(bool enable)
	{
		// bypassEffectをかけるということなので、フラグを反転させる
		setBusBypassEffect(getBusNo("BGM"),    !enable);
		// enable true turns bypass off, so the bus effects are heard.
		setBusBypassEffect(getBusNo("JINGLE"), !enable);
	}

	/// <summary>
	/// 戦闘ループSEを時間指定でミュート
	/// </summary>
	public void MuteLoopSE(float fadeTime = 0.25f)
	{
		// 戦闘音量変更
		int busSEBTL = getBusNo("SE_BTL");
		// Fades the bus volume rather than muting, so the sounds keep running and come back in
		// step.
		setBusVolume(busSEBTL, 0f, fadeTime);
	}

	/// <summary>
	/// 戦闘ループSEを時間指定でミュート解除
	/// </summary>
	public void UnMuteLoopSE(float fadeTime = 0.25f)
	{
		// 戦闘音量変更
		int busSEBTL = getBusNo("SE_BTL");
		// Restores the configured volume over the same kind of fade.
		setBusVolume(busSEBTL, GetBus(busSEBTL).m_Volume, fadeTime);
	}

	/// <summary>
	/// キューの音量設定
	/// </summary>
	public void SetCueVolume(string cueName, float volume)
	{
		setCueVolume(cueName, volume, 0f);
	}

	/// <summary>
	/// ロード済み音源数の取得
	/// </summary>
	public int GetLoadedFileNum( string loadLabel )
	{
		// Both counts come from LoadManager for the given label and are usable as a progress
		// fraction.
		return LoadManager.GetLoadedFileNum(loadLabel);
	}

	/// <summary>
	/// ロードする音源の総数の取得
	/// </summary>
	public int GetLoadFileNum( string loadLabel )
	{
		return LoadManager.GetLoadFileNum(loadLabel);
	}

	/// <summary>
	/// バンクの音源のロード
	/// </summary>
	/// <param name="loadLabel">バンク名/bank.csv定義内容</param>
	/// <returns>成否(true=成功)</returns>
	public bool LoadSound(string loadLabel)
	{
		// Loads only the named bank, taking the single-bank path of Load.
		return Load(loadLabel, true);
	}

	/// <summary>
	/// バンクの音源のロード完了判定
	/// </summary>
	/// <param name="loadLabel">バンク名/bank.csv定義内容</param>
	/// <returns>成否(true=完了)</returns>
	public bool IsLoadedSound(string loadLabel)
	{
		// An empty label reports loaded, so callers with nothing to wait on pass at once.
		if (string.IsNullOrEmpty(loadLabel)) {
			return true;
		}

		return IsLoaded(loadLabel, true);
	}

	/// <summary>
	/// バンドルファイルの指定
	/// </summary>
	/// <param name="files">AssetBundle化したファイルのパス一覧</param>
	/// <returns>指定したバンドルファイルのロードラベル</returns>
	private static string prepareLoadAssetBundle(string[] files)
	{
		return LoadManager.PrepareLoadAssetBundle(files);
	}

	/// <summary>
	/// AssetBundleのロード
	/// </summary>
	/// <param name="loadLabel">バンクラベル名</param>
	/// <returns>成否(true=成功)</returns>
	private static bool loadAssetBundle(string loadLabel)
	{
		return LoadManager.LoadAssetBundle(loadLabel);
	}

	/// <summary>
	/// AssetBundleのアンロード
	/// </summary>
	/// <param name="loadLabel">バンクラベル名</param>
	/// <returns>成否(true=成功)</returns>
	private static bool unloadAssetBundle(string loadLabel)
	{
		return LoadManager.UnLoadAssetBundle(loadLabel);
	}

	private static string getBattleWinBGMPath(int bgmID)
	{
		if (bgmID < 0) {
			return string.Empty;
		}

		// ID 3 gives "sound/win/win_bgm_0003.bin"; negative IDs give an empty path.
		return "sound/win/win_bgm_" + bgmID.ToString("D4") + ".bin";
	}
	
	private static string getBattleBGMPath(int bgmID)
	{
		if (bgmID < 0) {
			return string.Empty;
		}

		return "sound/bgm/bgm_battle_" + bgmID.ToString("D4") + ".bin";
	}
	
	private static string getBossDirectWarningPath(int bossDirectID_Warning)
	{
		if (bossDirectID_Warning < 0) {
			return string.Empty;
		}

		return "sound/se/se_bossdirect_start_" + bossDirectID_Warning.ToString("D4") + ".bin";
	}
	
	private static string getBossDirectAppearPath(int bossDirectID_Appear)
	{
		if (bossDirectID_Appear < 0) {
			return string.Empty;
		}

		return "sound/se/se_bossdirect_appear_" + bossDirectID_Appear.ToString("D4") + ".bin";
	}
	
	private static string getGodSkillPath(int godSkillID)
	{
		if (godSkillID < 0) {
			return string.Empty;
		}

		return "sound/se/se_godskill_" + godSkillID.ToString("D4") + ".bin";
	}
	
	private static string getUnitVoicePath(int voiceID)
	{
		if (voiceID < 0) {
			return string.Empty;
		}

		// Voice IDs use six digits, matching the "D6" suffix built in PlayUnitVoice.
		return "sound/vo/vo_unit_" + voiceID.ToString("D6") + ".bin";
	}
	
	/// <summary>
	/// クエストで使用するサウンドのロード
	/// </summary>
	/// <returns>ロードラベル</returns>
	public string LoadQuestSound(int bgmID_Normal, int bgmID_Boss, int[] bossDirectID_Warning, int[] bossDirectID_Appear, int[] godSkillID, DRData.DRDataDictionary<DRData.EVoiceType,List<int>> VoiceIDListDict, int? winBgmID)
	{
		// Gathers the bundle paths this quest needs and registers them as one load label, which is
		// returned at once while loading starts in a coroutine.
		string loadLabel = string.Empty;
		
		// 後始末(前回分のアンロード実行)
		unloadAssetBundle(loadLabel);

		// バンドルファイル
		List<string> files = new List<string>();

		if ( bgmID_Normal >= 0 )
		{
			files.Add(getBattleBGMPath(bgmID_Normal));
		}

		if ( bgmID_Boss >= 0 )
		{
			files.Add(getBattleBGMPath(bgmID_Boss));
		}

		// Negative IDs in these arrays still add entries, as empty paths; only the two BGM IDs are
		// checked before their paths are added.
		if ( bossDirectID_Warning!= null)
		{
			for ( int i=0; i<bossDirectID_Warning.Length; i++)
			{
				files.Add(getBossDirectWarningPath(bossDirectID_Warning[i]));
			}		
		}

		if ( bossDirectID_Appear!= null)
		{
			for ( int i=0; i<bossDirectID_Appear.Length; i++)
			{
				files.Add(getBossDirectAppearPath(bossDirectID_Appear[i]));
			}		
		}
		
		if ( godSkillID != null)
		{	for ( int i=0; i<godSkillID.Length; i++)
			{
				files.Add(getGodSkillPath(godSkillID[i]));
			}		
		}
		
		// Walks every voice type and adds the IDs listed for it; a type not in the dictionary
		// contributes nothing.
		foreach (DRData.EVoiceType voiceType in Enum.GetValues(typeof(DRData.EVoiceType)))
		{
			if (VoiceIDListDict.ContainsKey(voiceType))
			{
				foreach (var voiceID in VoiceIDListDict[voiceType])
				{
					files.Add(getUnitVoicePath(voiceID));
				}
			}
		}

		// 勝利時BGM
		if (winBgmID != null)
		{
			files.Add(getBattleWinBGMPath((int)winBgmID));
		}

		// 順番固定の為 並び替え
		files.Sort();

		// Sorting first means the same set of files always reaches prepareLoadAssetBundle in the
		// same order, whatever order the IDs were given in.
		string[] fileArray;
		fileArray = files.ToArray();

		loadLabel = prepareLoadAssetBundle(fileArray);	// ロードラベル
	
		// Loading starts in a coroutine so this method returns the label immediately.
		StartCoroutine(replaceAssetBundle(loadLabel));
        return loadLabel;		
	}
	
	/// <summary>
	/// ユニットボイスのロード
	/// </summary>
	/// <returns>ロードラベル</returns>
	public string LoadUnitVoice(int[] voiceID)
	{
		// Same flow as LoadQuestSound for voice files only; a null array registers an empty list.
		string loadLabel = string.Empty;
		
		// 後始末(前回分のアンロード実行)
		unloadAssetBundle(loadLabel);

		// バンドルファイル
		List<string> files = new List<string>();
		
		if ( voiceID != null)
		{
			for ( int i=0; i<voiceID.Length; i++)
			{
				files.Add(getUnitVoicePath(voiceID[i]));
			}
		}

		// 順番固定の為 並び替え
		files.Sort();

		string[] fileArray;
		fileArray = files.ToArray();

		loadLabel = prepareLoadAssetBundle(fileArray);	// ロードラベル
	
		StartCoroutine(replaceAssetBundle(loadLabel));
        return loadLabel;
	}
	
	/// <summary>
	/// Yields one frame at a time while IsLoadedSound reports the label loaded, then asks
	/// LoadManager to load it.
	/// </summary>
	private IEnumerator replaceAssetBundle(string loadLabel)
	{
		while (IsLoadedSound(loadLabel))
		{
			yield return 0;
		}
		loadAssetBundle(loadLabel);
	}

	/// <summary>
	/// 再生可能なアセットバンドルリストの指定
	/// </summary>
	/// <param name="assetBundleList">AssetBundleのパス一覧</param>
	/// <returns>設定成功フラグ</returns>
	public bool SetAssetBundleList(string[] assetBundleList)
	{
		// A null list is refused with false and nothing is registered.
		if (assetBundleList != null)
		{
			LoadManager.AddAssetBundleList(assetBundleList);
			return true;
		}
		return false;
	}

	/// <summary>
	/// App処理
	/// </summary>
	private static void updateApp()
	{
	}
 

	/// <summary>
	/// バンクの音源のロード
	/// </summary>
	/// <param name="loadLabel">バンク名/bank.csv定義内容</param>
	/// <returns>成否(true=成功)</returns>
	public bool Load(string loadLabel, bool isDebug = false)
	{
		// Without the flag, "Startup" loads just that bank and any other label loads every bank
		// from index 1 up, so bank 0 is left out; with 2 bundle and 3 asset-bundle banks that
		// covers indices 1 to 4.
		bool result = true;

		if (isDebug == false)
		{
			// Startupの場合はStartupのみをロードし、
			// それ以外は全バンクをロードする
			if (loadLabel == "Startup")
			{
				result = LoadManager.Load(loadLabel);
			}
			else
			{
				// The bank count is the bundle plus asset-bundle total from bank.csv.
				for (int i = 1, max = LoadManager.GetBankNum(SoundBank.Type.Bundle) + LoadManager.GetBankNum(SoundBank.Type.AssetBundle); i < max; i++)
				{
					result |= LoadManager.Load(LoadManager.GetBankName(i));
				}
			}
		}
		else
		{
			result = LoadManager.Load(loadLabel);		// 単体ロード
		}

		return result;
	}

	/// <summary>
	/// バンクの音源のロード完了判定
	/// </summary>
	/// <param name="loadLabel">バンク名/bank.csv定義内容</param>
	/// <returns>成否(true=完了)</returns>
	public bool IsLoaded(string loadLabel, bool isDebug = false)
	{
		return GetLoadProgress(loadLabel, isDebug) >= 1.0f;
	}

	/// <summary>
	/// バンクのロード進捗取得
	/// </summary>
	/// <param name="loadLabel">バンクラベル名</param>
	/// <param name="isDebug">単体判定フラグ</param>
	/// <returns>進捗</returns>
	public float GetLoadProgress(string loadLabel, bool isDebug = false)
	{
		// Mirrors Load: "Startup" reports its own progress, any other label without the flag
		// averages over banks 1 and up, and with the flag the named bank reports alone.
		float progress = 0.0f;

		if (isDebug == false)
		{
			// Startupの場合はStartupのみの進捗、
			// それ以外は全バンクの平均進捗を返す
			if (loadLabel == "Startup")
			{
				progress = LoadManager.GetProgress(loadLabel);
			}
			else
			{
				int bankCount = 0;
				progress = 0.0f;
				
				for (int i = 1, max = LoadManager.GetBankNum(SoundBank.Type.Bundle) + LoadManager.GetBankNum(SoundBank.Type.AssetBundle); i < max; i++)
				{
					progress += LoadManager.GetProgress(LoadManager.GetBankName(i));
					bankCount++;
				}
				
				// Each bank contributes equally; two banks at 1.0 and 0.5 average to 0.75.
				progress /= bankCount;
			}
		}
		else
		{
			progress = LoadManager.GetProgress(loadLabel);	// 単体ロード進捗取得
		}

		return progress;
	}

	/// <summary>
	/// サウンドの一時停止
	/// </summary>
	public void Pause()
	{
		// Only pausable cues are paused.
		pauseAll();
	}

	/// <summary>
	/// サウンドの再開
	/// </summary>
	public void Resume()
	{
		resumeAll();
	}

	/// <summary>
	/// BGMフィルタ
	/// </summary>
	public void SetBGMFilter( bool bypassFX, float volume = 1.0f, float time = 0.0f )
	{
		// The volume factor is applied to the configured BGM bus volume, not the current one, so
		// 0.5 always means half of the configured level.
		setBusBypassEffect(   getBusNo("BGM"), bypassFX );
		setBusVolume( getBusNo("BGM"), GetBus(getBusNo("BGM")).m_Volume * volume, time );
	}


	/// <summary>
	/// 再生
	/// </summary>
	/// <param name="cueName">キュー名</param>
	/// <param name="parentObj">位置決め用のワールド座標オブジェクト</param>
	/// <returns>ID(再生制御ブロックのID)</returns>
	/// <remarks>playCue()をラップしています</remarks>
	public int Play(
		string cueName,
		GameObject parentObj = null,
		float prgVolume = 1.0f,
		float prgPitch = 1.0f,
		float prgPan = 0.0f,
		float prgDelay = 0.0f
		)
	{

		// Empty labels are rejected here before playCue splits the suffix.
		if (string.IsNullOrEmpty(cueName)) {			// 音源が指定されていなければスルー
			return -1;
		}
		
		// Pitch defaults to 1 here, so the cue's pitch is kept unless the caller scales it.
		int ctrlID = playCue(cueName, parentObj, prgVolume, prgPitch, prgPan, prgDelay);
		return ctrlID;
	}

	/// <summary>
	/// 停止
	/// </summary>
	/// <param name="cueName">キュー名</param>
	/// <param name="fadeTime">フェード時間 無し/短/中/長</param>
	/// <remarks>stopCue()をラップしています</remarks>
	public void Stop(string cueName, FadeTimeType fadeTime = FadeTimeType.None)
	{
		// The fade type indexes the FadeTime table; None gives 0, which still leads to a 0.5 s
		// fade per block inside stopCue.
		stopCue(cueName, FadeTime[(int)fadeTime]);
	}

	/// <summary>
	/// 停止
	/// </summary>
	/// <param name="ctrlID">再生制御ブロックのID</param>
	/// <param name="fadeTime">フェード時間 無し/短/中/長</param>
	/// <remarks>stopCue()をラップしています</remarks>
	public void Stop(int ctrlID, FadeTimeType fadeTime = FadeTimeType.None)
	{
		// With None the block is pre-stopped at once; any other type fades the block volume to 0
		// first.
		stopCue(ctrlID, FadeTime[(int)fadeTime]);
	}

	/// <summary>
	/// SE停止
	/// </summary>
	/// <param name="cueName">キュー名（引数なしだとAll停止）</param>
	/// <param name="fadeTime">フェード時間 無し/短/中/長</param>
	public void StopSE(string cueName = "", FadeTimeType fadeTime = FadeTimeType.None)
	{
		// With no label, every SE-category bus is stopped with the chosen fade.
		if(string.IsNullOrEmpty(cueName))
		{
			stopCategory(SoundParam.Bus.Category.SE, FadeTime[(int)fadeTime]);
		}
		else
		{
			Stop(cueName, fadeTime);
		}
	}

	/// <summary>
	/// BGM停止
	/// </summary>
	/// <param name="cueName">キュー名（引数なしだとAll停止）</param>
	/// <param name="fadeTime">フェード時間 無し/短/中/長</param>
	public void StopBGM(string cueName = "", FadeTimeType fadeTime = DefaultBGMFadeOutTimeType)
	{
		// With no label, every BGM-category bus fades out over the default Short time of 0.5 s.
		if(string.IsNullOrEmpty(cueName))
		{
			stopCategory(SoundParam.Bus.Category.BGM, FadeTime[(int)fadeTime]);
		}
		else
		{
			Stop(cueName, fadeTime);
		}
	}

	/// <summary>
	/// ボイス停止
	/// </summary>
	/// <param name="cueName">キュー名（引数なしだとAll停止）</param>
	/// <param name="fadeTime">フェード時間 無し/短/中/長</param>
	public void StopVoice(string cueName = "", FadeTimeType fadeTime = FadeTimeType.None)
	{
		// With no label, every voice-category bus is stopped.
		if (string.IsNullOrEmpty(cueName))
		{
			stopCategory(SoundParam.Bus.Category.Voice, FadeTime[(int) fadeTime]);
		}
		else
		{
			Stop(cueName, fadeTime);
		}
	}
	/// <summary>
	/// 全停止
	/// </summary>
	/// <param name="fadeTime">フェード時間 無し/短/中/長</param>
	public void StopAll(FadeTimeType fadeTime = FadeTimeType.None)
	{
		// Stops every block, muted and pre-stopped at once with None or faded to 0 otherwise.
		stopAll(FadeTime[(int)fadeTime]);
	}

	/// <summary>
	/// カテゴリーのミュート：ボイス
	/// </summary>
	public void MuteVoice()
	{
		// Mutes every bus of the category; running sources are updated on the next frame by
		// updateParam.
		for (int i=0; i<m_Bus.Count; ++i)
		{
			if (m_Bus[i].m_Category == SoundParam.Bus.Category.Voice) {
				setBusMute(i, true);
			}
		}
	}

	/// <summary>
	/// カテゴリーのミュート解除：ボイス
	/// </summary>
	public void UnMuteVoice()
	{
		for (int i=0; i<m_Bus.Count; ++i)
		{
			if (m_Bus[i].m_Category == SoundParam.Bus.Category.Voice) {
				setBusMute(i, false);
			}
		}
	}

	/// <summary>
	/// カテゴリーのミュート：SE
	/// </summary>
	public void MuteSE()
	{
		for (int i=0; i<m_Bus.Count; ++i)
		{
			if (m_Bus[i].m_Category == SoundParam.Bus.Category.SE) {
				setBusMute(i, true);
			}
		}
	}

	/// <summary>
	/// カテゴリーのミュート解除：SE
	/// </summary>
	public void UnMuteSE()
	{
		for (int i=0; i<m_Bus.Count; ++i)
		{
			if (m_Bus[i].m_Category == SoundParam.Bus.Category.SE) {
				setBusMute(i, false);
			}
		}
	}

	/// <summary>
	/// カテゴリーのミュート：BGM
	/// </summary>
	public void MuteBGM()
	{
		for (int i=0; i<m_Bus.Count; ++i)
		{
			if (m_Bus[i].m_Category == SoundParam.Bus.Category.BGM) {
				setBusMute(i, true);
			}
		}
	}

	/// <summary>
	/// カテゴリーのミュート解除：BGM
	/// </summary>
	public void UnMuteBGM()
	{
		for (int i=0; i<m_Bus.Count; ++i)
		{
			if (m_Bus[i].m_Category == SoundParam.Bus.Category.BGM) {
				setBusMute(i, false);
			}
		}
	}

	/// <summary>
	/// BGMカテゴリーの音量設定
	/// </summary>
	public void SetBGMVolume(float volume)
	{
		// The value is stored as the BGM category multiplier and takes effect on the next frame.
		setCategoryVolume(SoundParam.Bus.Category.BGM, volume);
	}

	/// <summary>
	/// SEカテゴリーの音量設定
	/// </summary>
	public void SetSEVolume(float volume)
	{
		setCategoryVolume(SoundParam.Bus.Category.SE, volume);
	}
	
	/// <summary>
	/// ボイスカテゴリーの音量設定
	/// </summary>
	public void SetVoiceVolume(float volume)
	{
		setCategoryVolume(SoundParam.Bus.Category.Voice, volume);
	}
}
