using Boomlagoon.JSON;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DRData
{
    /// <summary>
    /// スキルアクションスキルデータクラス.
    /// </summary>
    public class DRDataActiveSkillActionPlayerUnison : DRDataActiveSkillActionPlayerShotChange
    { 
        // 外部から参照するデータへのアクセサ
        public List<STUnitSettigs> Settings { get; protected set; }

        /// <summary>
        /// ユニゾンの設定で指定されている動作による、キャラの行動の変化
        /// </summary>
        /// <param name="settings"></param>
        /// <param name="animType"></param>
        /// <param name="cross"></param>
        /// <param name="facialAnimType"></param>
        public static void MotionSetting(STUnitSettigs settings, out DRConstant.AnimType animType, out bool cross, out DRConstant.FacialAnimType facialAnimType)
        {
            #region 行動の書き換え

            //アニメーションのデフォルト
            animType = DRConstant.AnimType.Shot;
            //Animationのクロスフェードを行うかどうかのデフォルト
            cross = true;
            //FacialAnimationのデフォルト
            facialAnimType = DRConstant.FacialAnimType.Default;

            switch (settings.MotionNumber)
            {
                case 101:
                    animType = DRConstant.AnimType.NextWaveAccent00;
                    break;
                case 102:
                    animType = DRConstant.AnimType.NextWaveAccent01;
                    break;
                case 103:
                    animType = DRConstant.AnimType.NextWaveAccent02;
                    break;
                case 201:
                    animType = DRConstant.AnimType.SkillStartCritical;
                    break;
                case 301:
                    animType = DRConstant.AnimType.SkillInfluenceDamage;
                    break;
                case 302:
                    animType = DRConstant.AnimType.SkillInfluencePositive;
                    break;
                case 401:
                    animType = DRConstant.AnimType.ClearStart;
                    break;
                case 402:
                    animType = DRConstant.AnimType.ClearEmotion;
                    break;
            }

            switch (settings.FacialMotionNumber)
            {
                case 1:
                    facialAnimType = DRConstant.FacialAnimType.Cry;
                    break;
                case 2:
                    facialAnimType = DRConstant.FacialAnimType.Angry;
                    break;
                case 3:
                    facialAnimType = DRConstant.FacialAnimType.Laugh;
                    break;
            }

            #endregion
        }

        public DRDataActiveSkillActionPlayerUnison(long id)
            : base(id)
        {

        }

        public override void InitializeFromDB()
        {
            base.InitializeFromDB();

            DRDatabaseManager dbManager = DRDatabaseManager.Instance;

            try
            {
                ADRDatabaseInitializedData.CommandStatementBuilder.Length = 0;
                ADRDatabaseInitializedData.CommandStatementBuilder.Append("SELECT params FROM unit_skills WHERE id = ");
                ADRDatabaseInitializedData.CommandStatementBuilder.Append(ID);

                Mono.Data.Sqlite.SqliteDataReader sqlReader = dbManager.ExecuteQuery(ADRDatabaseInitializedData.CommandStatementBuilder.ToString());

                if (sqlReader.HasRows)
                {
                    int idx = 0;
                    sqlReader.Read();

                    //パラメータを取得する
                    string skillParamString = sqlReader.IsDBNull(idx) ? null : sqlReader.GetString(idx);
                    var paramJson = skillParamString == null ? null : MiniJSON.Json.Deserialize(skillParamString) as IDictionary<string, object>;

                    //ユニゾンの設定が取得できれば、Settings配列に設定する
                    if (paramJson != null)
                    {
                        if (paramJson.ContainsKey("unison_settings"))
                        {
                            this.LoadUnisonSettings((IList)paramJson["unison_settings"]);
                        }
                    }
                    ++idx;
                }
                else
                {
#if UNITY_EDITOR
                    Debug.LogWarning( "[DB] Data Not Found Skill (ID = " + ID + ")" );
#endif
                }

                sqlReader.Dispose();
            }
            catch (System.Exception e)
            {
                #if UNITY_EDITOR
                Debug.LogWarning( "[DB] Data Not Found Skill (ID = " + ID + ")" );
                #endif
            }
        }

        /// <summary>
        /// ユニゾンの設定をListで受け取り、STUnitSettigsのリストとして格納する。
        /// </summary>
        /// <param name="UnisonSettings"></param>
        private void LoadUnisonSettings(IList UnisonSettings)
        {
            //ユニゾンの設定のリスト(最大６個)
            this.Settings = new List<STUnitSettigs>();

            //ユニゾンの設定をまとめて取得
            for (int i = 0; i < UnisonSettings.Count; i++)
            {
                if (i > 5)
                {
                    break;
                }
                IDictionary<string, object> setting = UnisonSettings[i] as IDictionary<string, object>;

                //個別で設定の取得処理を行う
                LoadUnisonSettings(setting);
            }
        }

        /// <summary>
        /// ユニゾンの設定を個別に受け取り、STUnitSettigsとしてリストに追加する。
        /// </summary>
        /// <param name="setting"></param>
        private void LoadUnisonSettings(IDictionary<string, object> setting)
        {
            //ユニゾンの設定のデフォルト値
            STUnitSettigs unitSettings;
            unitSettings = new STUnitSettigs()
            {
                BaseUnitIds = null,
                Class = EClass.None,
                Trademark = EElement.None,
                Position = new Vector3(),
                Angle = 0,
                MotionNumber = 1,
                FacialMotionNumber = 0,
            };

            //ユニゾンの設定をまとめて取得したもののうち、それぞれの要素を取得

            //1.base_unit_ids
            if (setting.ContainsKey("base_unit_ids"))
            {
                unitSettings.BaseUnitIds = (setting["base_unit_ids"] as IList).OfType<long>().ToArray();
            }

            //2.class
            unitSettings.Class = (EClass)(setting.ContainsKey("class") ? int.Parse(setting["class"].ToString()) : 0);

            //3.trademark
            unitSettings.Trademark = (EElement)(setting.ContainsKey("trademark") ? int.Parse(setting["trademark"].ToString()) : 0);

            //4.x
            float xpos = setting.ContainsKey("x") ? float.Parse(setting["x"].ToString()) / 1000 : 0;

            //5.z
            float zpos = setting.ContainsKey("y") ? float.Parse(setting["y"].ToString()) / 1000 : 0;

            //Vector作成
            unitSettings.Position = new Vector3(xpos, 0, zpos);

            //・angle
            unitSettings.Angle = setting.ContainsKey("angle") ? float.Parse(setting["angle"].ToString()) / 1000 : 0;

            //・motion_number
            unitSettings.MotionNumber = setting.ContainsKey("motion_number") ? int.Parse(setting["motion_number"].ToString()) : 1;

            //・facial_motion_number
            unitSettings.FacialMotionNumber = setting.ContainsKey("facial_motion_number") ? int.Parse(setting["facial_motion_number"].ToString()) : 0;

            Settings.Add(unitSettings);
        }

        /// <summary>
        /// ユニゾン登場位置を潰さないようにDictionaryに入れる
        /// </summary>
        /// <param name="skillUser">ユニゾンスキルを打つキャラ</param>
        public Dictionary<DRPlayerCtrl, STUnitSettigs> UnisonUnitSettings(DRPlayerCtrl skillUser)
        {
            var ret = new Dictionary<DRPlayerCtrl, STUnitSettigs>();

            Dictionary<DRPlayerCtrl, int[]> baseUnitIdPairs = new Dictionary<DRPlayerCtrl, int[]>();
            Dictionary<DRPlayerCtrl, int[]> excludePairs = new Dictionary<DRPlayerCtrl, int[]>();


            foreach (DRPlayerCtrl player in DRPlayerManager.Inst.RefPlayerCtrls)
            {
                List<int> pair = new List<int>();

                bool baseIdsExist = false;
                for (int i = 0; i < this.Settings.Count; i++)
                {
                    if (this.Settings[i].BaseUnitIds == null)
                    {
                        continue;
                    }
                    if (Array.IndexOf(this.Settings[i].BaseUnitIds, player.UnitData.UnitBase.ID) >= 0)
                    {
                        pair.Add(i);
                        baseIdsExist = true;
                    }
                }

                int[] baseUnitIdArray = pair.ToArray();


                for (int i = 0; i < this.Settings.Count; i++)
                {
                    if (0 <= Array.IndexOf(baseUnitIdArray, i))
                    {
                        continue;
                    }

                    if (this.Settings[i].Class != player.UnitData.Class || this.Settings[i].Trademark != player.UnitData.Element)
                    {
                        if (this.Settings[i].Class != EClass.None || ( this.Settings[i].Trademark != EElement.None && this.Settings[i].Trademark != player.UnitData.Element ) )
                        {
                            if (this.Settings[i].Trademark != EElement.None)
                            {
                                continue;
                            }
                            else if (this.Settings[i].Class != EClass.None)
                            {
                                if (this.Settings[i].Class != player.UnitData.Class)
                                {
                                    continue;
                                }
                            }
                        }
                    }
                    pair.Add(i);
                }

                if (pair.Count > 0)
                {
                    var settingIndices = pair.ToArray();
                    if (baseIdsExist)
                    {
                        baseUnitIdPairs.Add(player, settingIndices);
                    }
                    else
                    {
                        excludePairs.Add(player, settingIndices);
                    }
                }
            }

            Dictionary<DRPlayerCtrl, int[]> bigPriority = baseUnitIdPairs;
            foreach (var item in excludePairs)
            {
                bigPriority.Add(item.Key, item.Value);
            }

            if (!bigPriority.ContainsKey(skillUser))
            {
                return ret;
            }

            DRPlayerCtrl[] settingUnits = new DRPlayerCtrl[this.Settings.Count];

            foreach (var i in bigPriority[skillUser])
            {
                settingUnits[i] = skillUser;
                if (SeachUnionUnitPosition(ref settingUnits, bigPriority))
                {
                    break;
                }
                settingUnits[i] = null;
            }
            
            for (int i = 0; i < this.Settings.Count; i++)
            {
                if (settingUnits[i] == null)
                {
                    continue;
                }
                ret.Add(settingUnits[i], this.Settings[i]);
            }
            if (ret.ContainsKey(skillUser))
            {
                skillUser.UnisonSettigs = ret[skillUser];
            }

            return ret;
        }

        /// <summary>
        /// 各ユニットのユニゾン位置を探す関数(再帰あり)
        /// </summary>
        /// <param name="settingUnits"></param>
        /// <param name="unisonUnit"></param>
        /// <returns></returns>
        private bool SeachUnionUnitPosition(ref DRPlayerCtrl[] settingUnits, Dictionary<DRPlayerCtrl, int[]> unisonUnit)
        {
            foreach (var player in unisonUnit)
            {
                //plyerがすでにセット済みだったら次へ飛ばす
                if (Array.IndexOf(settingUnits, player.Key) >= 0)
                {
                    continue;
                }

                foreach (var i in player.Value)
                {
                    if (settingUnits[i] != null)
                    {
                        continue;
                    }

                    settingUnits[i] = player.Key;

                    //再帰調べて全部埋まってたらもう終了
                    if (SeachUnionUnitPosition(ref settingUnits, unisonUnit))
                    {
                        return true;
                    }
                    settingUnits[i] = null;
                }
            }
            //ループぬけたってことは全部埋まってたってことなので、杞憂だけど一応nullいるかどうかだけ信頼性あげるためチェック
            return Array.IndexOf(settingUnits, null) < 0;
        }

        /// <summary>
        /// ユニゾンの設定構造体
        /// </summary>
        public struct STUnitSettigs
        {
            /// <summary>
            /// 概要：ユニットベースIDを指定して、設定構造体インスタンスをユニットに紐づかせるかどうかを判断する
            /// </summary>
            public long[] BaseUnitIds;

            /// <summary>
            /// 概要：紐づかせるユニットのクラス
            /// </summary>
            public EClass Class;

            /// <summary>
            /// 概要：紐づかせるユニットの属性
            /// </summary>
            public EElement Trademark;

            /// <summary>
            /// 概要：登場位置
            /// </summary>
            public Vector3 Position;

            /// <summary>
            /// 概要：登場時の向き
            /// </summary>
            public float Angle;

            /// <summary>
            /// 概要：モーション番号
            /// </summary>
            public int MotionNumber;

            /// <summary>
            /// 概要：表情モーション番号
            /// </summary>
            public int FacialMotionNumber;
        }
    }
}
