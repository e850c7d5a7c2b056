using UnityEngine;

/// <summary>
/// Settings containers for buses, effects and cues; they store values only and play nothing
/// themselves.
/// </summary>
public class SoundParam {
    /// <summary>
    /// バス
    /// </summary>
    public class Bus {
        /// <summary>
        /// Bus index reserved for the master bus.
        /// </summary>
        public const byte MASTER = 0;
        /// <summary>
        /// Master is -1 so that SE, BGM and Voice start at 0 and Num equals the count of real
        /// categories, 3.
        /// </summary>
        public enum Category : sbyte {
            Master = -1,        // SoundManagerにAudioListnerがセットされてるのでMasterのBGMは冗長になるので削除
            SE = 0,             // 使ってるバスというだけ
            BGM,                // ロード遅延に関係
            Voice,              // 使ってるバスというだけ
            Num,
        }
        internal string       m_Name;           // バス名
        internal float        m_Volume;         // ボリューム
        internal float        m_Pitch;          // ピッチ, 補正かける
        internal FX.Type      m_FXType;         // 使ってるエフェクターのタイプ
        internal sbyte        m_FXID;           // エフェクターのインデックス
        internal Category     m_Category;       // バスのカテゴリ
        internal bool         m_IsStaticObj;
        /// <summary>
        /// fxID -1 together with FX.Type.None means the bus carries no effect.
        /// </summary>
        public Bus( string name, float volume, float pitch,
                    FX.Type fxType = FX.Type.None, sbyte fxID = -1,
                    Category category = Category.Master, bool isStaticObj = false ) {
            m_Name = name;
            m_Volume = volume;
            m_Pitch = pitch;
            m_FXType = fxType;
            m_FXID = fxID;
            m_Category = category;
            m_IsStaticObj = isStaticObj;
        }
    }

    /// <summary>
    /// エフェクト
    /// </summary>
    public class FX {
        /// <summary>
        /// None is -1 so the real effects index from 0 and Num counts them, 5.
        /// </summary>
        public enum Type : sbyte {
            None = -1,
            Reverb = 0,
            Chorus,
            Echo,
            Distortion,
            EQ,
            Num,
        }

        /// <summary>
        /// Reverb settings given as a Unity preset or as full user values; ranges are in the notes
        /// beside each field.
        /// </summary>
        public class Reverb {
            internal AudioReverbPreset m_Preset;
            internal float m_DryLevel;       	    //Mix level of dry signal in output in mB. Ranges from -10000.0 to 0.0.
					                                //Default is 0.
            internal float m_Room;           	    //Room effect level at low frequencies in mB. Ranges from -10000.0 to 0.0.
						                            //Default is 0.0.
            internal float m_RoomHF;         	    //Room effect high-frequency level in mB. Ranges from -10000.0 to 0.0.
					                                //Default is 0.0.
            internal float m_RoomLF;							//Room effect low-frequency level in mB. Ranges from -10000.0 to 0.0.
					                                //Default is 0.0. This property is implemented only on Xbox.
            internal float m_RoomRolloff;    	    //Like DS3D flRolloffFactor but for room effect. Ranges from 0.0 to 10.0.
					                            //Default is 10.0.
            internal float m_DecayTime;    	    //Reverberation decay time at low-frequencies in seconds. Ranges from 0.1 to 20.0.
					                                //Default is 1.0.
            internal float m_DecayHFRatio;        //High-frequency to low-frequency decay time ratio. Ranges from 0.1 to 2.0.
					                                //Default is 0.5.
            internal float m_ReflectionsLevel;    //Early reflections level relative to room effect in mB. Ranges from -10000.0 to 1000.0.
					                                //Default is -10000.0.
            internal float m_ReflectionsDelay;    //Initial reflection delay time in seconds. Ranges from 0.0 to 0.3.
					                                //Default is 0.0. Maximum potentially determined by DelayMax value.
            internal float m_ReverbLevel;         //Late reverberation level relative to room effect in mB. Ranges from -10000.0 to 2000.0.
					                                //Default is 0.0.
            internal float m_ReverbDelay;         //Late reverberation delay time relative to initial reflections in seconds. Ranges from 0.0 to 0.1.
					                                //Default is 0.04. Maximum potentially determined by DelayMax value.
            internal float m_HFReference;         //Reference high frequency in Hz. Ranges from 1000.0 to 20000.0.
					                                //Default is 5000.0.
            internal float m_LFReference;         //Reference low-frequency in Hz. Ranges from 20.0 to 1000.0.
					                                //Default is 250.0.
            internal float m_Diffusion;           //Value that controls the echo density in the late reverberation decay. Ranges from 0.0 to 100.0.
					                                //Default is 100.0. This property is implemented only on Xbox.
            internal float m_Density;             //Value that controls the modal density in the late reverberation decay. Ranges from 0.0 to 100.0.
					                                //Default is 100.0. This property is implemented only on Xbox.
            public Reverb( AudioReverbPreset preset ) {
                m_Preset = preset;
            }

            public Reverb( float dryLevel, float room, float roomHF, float roomLF, float roomRolloff, float decayTime, float decayHFRatio,
                                float reflectionsLevel, float reflectionsDelay, float reverbLevel, float reverbDelay, float hfReference,
                                float lfReference, float diffusion, float density ) {
                // User values only take effect when the preset is User, so the preset is forced to
                // User here.
                m_Preset = AudioReverbPreset.User;
                m_DryLevel =  dryLevel;
                m_Room =  room;
                m_RoomHF = roomHF;
                m_RoomLF =  roomLF;
                m_RoomRolloff =  roomRolloff;
                m_DecayTime =  decayTime;
                m_DecayHFRatio =  decayHFRatio;
                m_ReflectionsLevel =  reflectionsLevel;
                m_ReflectionsDelay =  reflectionsDelay;
                m_ReverbLevel =  reverbLevel;
                m_ReverbDelay =  reverbDelay;
                m_HFReference =  hfReference;
                m_LFReference =  lfReference;
                m_Diffusion =  diffusion;
                m_Density = density;
            }

            /// <summary>
            /// フィルタに値セット
            /// </summary>
            /// <param name="filter">AudioReverbFilter型のコンポーネント</param>
            public void SetFilter( ref AudioReverbFilter filter ) {
                if( filter == null ) {
                    Debug.LogError( "Reverb.SetFilter: Filter = null." );
                    return;
                }
                // The preset is written before the single values so that user values are not
                // replaced by preset values.
                filter.reverbPreset = m_Preset;
                if( m_Preset != AudioReverbPreset.User ) {
                    return;
                }
                filter.dryLevel = m_DryLevel;
                filter.room = m_Room;
                filter.roomHF = m_RoomHF;
                filter.roomLF = m_RoomLF;
                filter.roomRolloff = m_RoomRolloff;
                filter.decayTime = m_DecayTime;
                filter.decayHFRatio = m_DecayHFRatio;
                filter.reflectionsLevel = m_ReflectionsLevel;
                filter.reflectionsDelay = m_ReflectionsDelay;
                filter.reverbLevel = m_ReverbLevel;
                filter.reverbDelay = m_ReverbDelay;
                filter.hfReference = m_HFReference;
                filter.lFReference = m_LFReference;
                filter.diffusion = m_Diffusion;
                filter.density = m_Density;
            }
        }

        /// <summary>
        /// Chorus settings; ranges are in the notes beside each field.
        /// </summary>
        public class Chorus {
            internal float m_DryMix;        // 0.0～1.0 デフォたぶん1
            internal float m_WetMix1;       // 0.0～1.0
            internal float m_WetMix2;       // 0.0～1.0
            internal float m_WetMix3;       // 0.0～1.0
            internal float m_Delay;         // 0.1～20 ミリ秒
            internal float m_Rate;          // 0.0～20.0 周波数
            internal float m_Depth;         // 0.0～1.0
            internal float m_Feedback;      // 0.0～1.0
            public Chorus( float dryMix, float wetMix1, float wetMix2, float wetMix3, float delay, float rate, float depth, float feedback ) {
                m_DryMix = dryMix;
                m_WetMix1 = wetMix1;
                m_WetMix2 = wetMix2;
                m_WetMix3 = wetMix3;
                m_Delay = delay;
                m_Rate = rate;
                m_Depth = depth;
                m_Feedback = feedback;
            }

            /// <summary>
            /// フィルタに値セット
            /// </summary>
            /// <param name="filter">AudioChorusFilter型のコンポーネント</param>
            public void SetFilter( ref AudioChorusFilter filter ) {
                if( filter == null ) {
                    Debug.LogError( "Chorus.SetFilter: Filter = null." );
                    return;
                }
                filter.dryMix = m_DryMix;
                filter.wetMix1 = m_WetMix1;
                filter.wetMix2 = m_WetMix2;
                filter.wetMix3 = m_WetMix3;
                filter.delay = m_Delay;
                filter.rate = m_Rate;
                filter.depth = m_Depth;
            }
        }

        /// <summary>
        /// Echo settings; the delay is in milliseconds, from 10 to 5000.
        /// </summary>
        public class Echo {
            internal float m_DryMix;        // 0.0～1.0 デフォたぶん1
            internal float m_WetMix;        // 0.0～1.0 デフォたぶん1
            internal float m_Delay;         // 10～5000 ミリ秒
            internal float m_DecayRatio;    // 0.0～1.0
            /// <summary>
            /// The fourth parameter is stored as the decay ratio.
            /// </summary>
            public Echo( float dryMix, float wetMix, float delay, float delayRatio ) {
                m_DryMix = dryMix;
                m_WetMix = wetMix;
                m_Delay = delay;
                m_DecayRatio = delayRatio;
            }

            /// <summary>
            /// フィルタに値セット
            /// </summary>
            /// <param name="filter">AudioEchoFilter型のコンポーネント</param>
            public void SetFilter( ref AudioEchoFilter filter ) {
                if( filter == null ) {
                    Debug.LogError( "Echo.SetFilter: Filter = null." );
                    return;
                }
                filter.dryMix = m_DryMix;
                filter.wetMix = m_WetMix;
                filter.delay = m_Delay;
                filter.decayRatio = m_DecayRatio;
            }
        }

        /// <summary>
        /// Holds a single distortion level for AudioDistortionFilter.
        /// </summary>
        public class Distortion {
            internal float m_DistortionLevel;
            public Distortion( float distortionlevel ) {
                m_DistortionLevel = distortionlevel;
            }

            /// <summary>
            /// フィルタに値セット
            /// </summary>
            /// <param name="filter">AudioDistortionFilter型のコンポーネント</param>
            public void SetFilter( ref AudioDistortionFilter filter ) {
                if( filter == null ) {
                    Debug.LogError( "Distortion.SetFilter: Filter = null." );
                    return;
                }
                filter.distortionLevel = m_DistortionLevel;
            }
        }

        /// <summary>
        /// One cutoff frequency is shared by the high-pass and low-pass filters; each filter uses
        /// its own resonance Q.
        /// </summary>
        public class EQ {
            internal float m_CutoffFrequency;
            internal float m_HPResonaceQ;
            internal float m_LPResonaceQ;
            public EQ( float cutOffFrequency, float hpResonanceQ, float lpResonanceQ ) {
                m_CutoffFrequency = cutOffFrequency;
                m_HPResonaceQ = hpResonanceQ;
                m_LPResonaceQ = lpResonanceQ;
            }

            /// <summary>
            /// フィルタにHPFのデータセット
            /// </summary>
            /// <param name="filter">AudioHighPassFilter型のコンポーネント</param>
            public void SetFilter( ref AudioHighPassFilter filter ) {
                if( filter == null ) {
                    Debug.LogError( "HPF.SetFilter: Filter = null." );
                    return;
                }
                filter.cutoffFrequency = m_CutoffFrequency;
                filter.highpassResonaceQ = m_HPResonaceQ;
            }

            /// <summary>
            /// フィルタにLPFのデータセット
            /// </summary>
            /// <param name="filter">AudioLowPassFilter型のコンポーネント</param>
            public void SetFilter( ref AudioLowPassFilter filter ) {
                if( filter == null ) {
                    Debug.LogError( "LPF.SetFilter: Filter = null." );
                    return;
                }
                filter.cutoffFrequency = m_CutoffFrequency;
                filter.lowpassResonaceQ = m_LPResonaceQ;
            }
        }
    }

    /// <summary>
    /// Playback settings for one cue, which picks among up to MaxFile audio files.
    /// </summary>
    public class Cue {
        /// <summary>
        /// Padding entry used to fill the file list up to a fixed count; it is not a real file.
        /// </summary>
        public const string DummyFile = "_dummy_";      // ファイルの数合わせのためのダミー文字列
        public const byte MaxFile = 8;                  //音声ファイルの最大数
        public enum RollOffMode : sbyte {
            None = -1,
            Log = 0,
            Liner,
            Custom,
            Num,
        }

        public enum PlayMode : sbyte {
            None = -1,      // よくわからない Mode系
            Random = 0,     // ファイルの再生方法
            Shuffle,        // ファイルの再生方法
            Layer,          // ファイルの再生方法
            BGM,            // ファイルの再生方法
            Continuous,     // ファイルの再生方法
            Num,
        }

        public enum PlayType : sbyte {
            Stop = 0,       // Stop系
            NotPlay,        // Stop系
            BGM,            // Cueのロード
            BGM_CrossFade,  // Cueクロフェン
            Num,
        }

        public enum StopMode : sbyte {
            None = -1,      // 停止系
            LoopEnd,        // 停止系
            Num,
        }

        /// <summary>
        /// 再生中のパラメーター(ControlBlock.m_Params の添字)
        /// </summary>
        public enum Param {
            VOLUME = 0,
            PITCH,
            PAN,
            NUM,
        }

        /// <summary>
        /// フェードの対象(上位4bit)とパラメーター(下位4bit)、OR して Fade の Type にする
        /// パラメーターは Param と同じ並び
        /// </summary>
        public static class FadeAttributes {
            public const byte TargetControl = Fade.TargetCue;
            public const byte TargetBus     = Fade.TargetBus;
            public const byte Volume        = Fade.ParamVolume;
            public const byte Pitch         = Fade.ParamPitch;
            public const byte Pan           = Fade.ParamPan;
        }

        /// <summary>
        /// The constructor replaces this array with the array passed in, so its length follows the
        /// caller and is not always MaxFile.
        /// </summary>
        internal string[] m_Files = new string[MaxFile];    // 音声ファイルの名前
        internal string m_Label;                            // Cueの名前
        /// <summary>
        /// The count of real files, which can be less than the array length when padding is
        /// present.
        /// </summary>
        internal byte m_FileNum;                            // ファイルの数
        internal PlayMode m_PlayMode;                       // 再生方法
        internal byte m_OutputBus;                          // 出力先
        internal bool m_BypassFX;                           // この音を出力に混ぜる時Busで設定したエフェクトをかける否断
        internal bool m_Is3DSound;                          // 3DSoundかの否か
        internal RollOffMode m_RollOff;                     // 3DSoundの減衰方法 自分で設定できる機能つけるかも
        internal float m_MinDistance;                       // 減音するカーブの開始距離
        internal float m_MaxDistance;                       // 減音するカーブの終了距離
        internal sbyte m_Loop;                              // ループ回数
        internal StopMode m_StopMode;                       // 停止方法
        internal float m_Delay;                             // PlayキューごむDelayループとかで使われるかも
        internal byte m_Priority;                           // Priority
        internal bool m_Pause;                              // 一時停止の可否
        /// <summary>
        /// Limit 0 means any number of this cue may play at once.
        /// </summary>
        internal byte m_Limit;                              // Cueの同時再生数 0の場合は制限しない
        internal PlayType m_PlayType;                       // 再生をとめるパラメーター
        internal bool m_UseObjInstID;                       // 同じCueをネストで鳴らすときに必要
        internal Rand m_Volume;                             // Cueのボリューム補正
        internal Rand m_Pitch;                              // Cueのピッチ補正
        internal Rand m_Pan;                                // Cueのパン補正
        internal Ducking m_Ducking;                               // 再生したとき対象バスのボリュームを可変させる機能

        /// <summary>
        /// Stores every argument as given, with no range checks.
        /// </summary>
        public Cue( string cueName, string[] files, byte fileNum, PlayMode playMode, byte outputBus, bool bypassFX, bool is3DSound, RollOffMode rollOff,
                    float minDistance, float maxDistance, sbyte loop, StopMode stopMode, float delay, byte priority, bool pause, byte limit,
                    PlayType playType, bool useObjInstID, Rand volume, Rand pitch, Rand pan, Ducking ducking ) {
            m_Label = cueName;
            m_Files = files;
            m_FileNum = fileNum;
            m_PlayMode = playMode;
            m_OutputBus = outputBus;
            m_Is3DSound = is3DSound;
            m_BypassFX = bypassFX;
            m_RollOff = rollOff;
            m_MinDistance = minDistance;
            m_MaxDistance = maxDistance;
            m_Loop = loop;
            m_StopMode = stopMode;
            m_Delay = delay;
            m_Limit = limit;
            m_Pause = pause;
            m_PlayType = playType;
            m_UseObjInstID = useObjInstID;
            m_Priority = priority;
            m_Volume = volume;
            m_Pitch = pitch;
            m_Pan = pan;
            m_Ducking = ducking;
        }

        /// <summary>
        /// A base value paired with a range, for example a volume of 1.0 with a range of 0.1.
        /// </summary>
        public class Rand {
            internal float m_Value;
            internal float m_Range;
            public Rand( float value, float range ) {
                m_Value = value;
                m_Range = range;
            }
        }

        /// <summary>
        /// While the cue plays, the target bus volume moves to m_TargetVolume using the given fade
        /// times.
        /// </summary>
        public class Ducking {
            internal sbyte m_TargetBus;
            internal float m_TargetVolume;
            internal float m_FadeInTime;
            internal float m_FadeOutTime;
            public Ducking( sbyte targetBus, float targetVolume, float fadeInTime, float fadeOutTime ) {
                m_TargetBus = targetBus;
                m_TargetVolume = targetVolume;
                m_FadeInTime = fadeInTime;
                m_FadeOutTime = fadeOutTime;
            }
        }
    }
}
