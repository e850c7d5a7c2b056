/*
 * Decides which unit skill IDs are active for a party, using a dictionary of parsed JSON. The
 * constructor reads a default ID list and one or more condition sets. The single-condition format,
 * marked by "conditional_unit_skill_ids", becomes one set with one condition, while the
 * "conditions" format yields one set per entry, each with its own list of conditions. Valid must
 * then be called with the party to fill SkillConditionDict: default IDs are enabled, and each
 * failing set toggles its own IDs. A set passes when all its conditions pass, and a condition
 * scores each party unit into a 6-bit slot of a long, passing once enough units satisfy it.
 */
using System.Collections.Generic;
using System.Collections;

public class DRSkillConditionSetCtrl
{
    /// <summary>
    /// 有効/無効
    /// </summary>
    public bool IsEffective { get; private set; }
    /// <summary>
    /// 未設定かスキル条件
    /// </summary>
    public List<long> NormalUnitSkillIds { get; private set; }
    /// <summary>
    /// スキル条件セット
    /// </summary>
    public List<DRSkillConditionSet> SkillConditionSets { get; private set; }
    /// <summary>
    /// 必ずこの情報を参照するようにすること
    /// </summary>
    public Dictionary<long, bool> SkillConditionDict { get; private set; }


    /// <summary>
    /// IsEffective stays false when the input has neither condition key, and the lists are then
    /// left empty.
    /// </summary>
    public DRSkillConditionSetCtrl(IDictionary<string, object> jsonParams)
    {
        IsEffective = false;
        load(jsonParams);
    }



    private void load(IDictionary<string, object> jsonParams)
    {
        // The lists are created before the early return, so callers get empty lists rather than
        // null when there are no conditions.
        NormalUnitSkillIds = new List<long>();
        SkillConditionSets = new List<DRSkillConditionSet>();
        SkillConditionDict = new Dictionary<long, bool>();

        //条件情報が無ければ何もしない
        //個々の条件情報が無くても過去のスキルで情報が無いあるか想定し抜ける
        if (!jsonParams.ContainsKey("conditional_unit_skill_ids") && !jsonParams.ContainsKey("conditions"))
        {
            return;
        }

        // This key is read without a check, so once either condition key is present,
        // "normal_unit_skill_ids" must be present too. Each element goes through ToString and
        // long.Parse, so both numbers and numeric strings are accepted.
        IList normalUnitSkillIds = (IList)jsonParams["normal_unit_skill_ids"];
        for(int i=0;i<normalUnitSkillIds.Count;i++)
        {
            NormalUnitSkillIds.Add(long.Parse(normalUnitSkillIds[i].ToString()));
        }

        // When both keys are present, the single format wins and "conditions" is ignored.
        if (jsonParams.ContainsKey("conditional_unit_skill_ids"))
        {
            //単一要素生成
            SkillConditionSets.Add(new DRSkillConditionSet(jsonParams,true));
        }
        else
        {
            //複数要素生成
            normalUnitSkillIds = (IList)jsonParams["conditions"];
            // The local list variable is reused to hold the "conditions" array, and each of its
            // elements must be a dictionary.
            for (int i = 0; i < normalUnitSkillIds.Count; i++)
            {
                SkillConditionSets.Add(new DRSkillConditionSet((IDictionary<string, object>)normalUnitSkillIds[i]));
            }
        }
        IsEffective = true;
    }

    /// <summary>
    /// 有効スキル判定
    /// </summary>
    /// <param name="partyUnits"></param>
    public void Valid(List<DRData.DRDataPlayerUnitInstance> partyUnits)
    {
        // The dictionary is rebuilt on each call, so results for an earlier party are discarded.
        SkillConditionDict = new Dictionary<long, bool>();
        //デフォルトのスキル条件
        foreach (long id in NormalUnitSkillIds)
        {
            // Add throws on a repeated key, so the default ID list must hold no duplicates.
            SkillConditionDict.Add(id, true);
        }
        //各条件
        foreach (DRSkillConditionSet conditions in SkillConditionSets)
        {
            //1セット設定内条件がOKか一つもNGを出さなければ終了
            if(conditions.IsValid(partyUnits))
            {
                // A passing set leaves the dictionary untouched.
                continue;
            }
            //OKじゃない場合は、登録済みならfalse、未登録ならtrueを設定
            foreach (long id in conditions.NormalUnitSkillIds)
            {
                // The entry is toggled, not cleared: an ID already present becomes false, and an
                // absent one is added as true. Example: defaults {10, 11} and a failing set
                // listing {11, 20} give 10 true, 11 false and 20 true. If a later failing set also
                // lists 20, it flips to false, so set order matters.
                SkillConditionDict[id] = !SkillConditionDict.ContainsKey(id);
            }
        }
    }

    public class DRSkillConditionSet
    {
        /// <summary>
        /// With isSingleCondition, the set's skill IDs come from "conditional_unit_skill_ids" and
        /// one condition is built from the same dictionary. Otherwise the IDs come from
        /// "normal_unit_skill_ids" and the conditions from a "conditions" array.
        /// </summary>
        public DRSkillConditionSet(IDictionary<string, object> jsonParams, bool isSingleCondition= false)
        {
            //単一条件
            if (isSingleCondition)
            {
                loadSingleCondition(jsonParams);
            }
            //複数条件
            else
            {
                load(jsonParams);
            }
        }

        /// <summary>
        /// 適用されるスキル
        /// </summary>
        public List<long> NormalUnitSkillIds { get; private set; }
        /// <summary>
        /// スキル条件
        /// </summary>
        public List<DRSkillCondition> SkillConditions { get; private set; }

        private void loadSingleCondition(IDictionary<string, object> jsonParams)
        {
            IList NormalUnitSkillIds = (IList)jsonParams["conditional_unit_skill_ids"];
            this.NormalUnitSkillIds = new List<long>();
            for (int i = 0; i < NormalUnitSkillIds.Count; i++)
            {
                this.NormalUnitSkillIds.Add(long.Parse(NormalUnitSkillIds[i].ToString()));
            }
            //スキル条件生成
            SkillConditions = new List<DRSkillCondition>();
            // The whole top-level dictionary is passed on, so the condition reads its AND/OR unit
            // lists from the same keys.
            SkillConditions.Add(new DRSkillCondition(jsonParams, true));
        }

        private void load(IDictionary<string, object> jsonParams)
        {
            this.NormalUnitSkillIds = new List<long>();
            IList NormalUnitSkillIds = (IList)jsonParams["normal_unit_skill_ids"];
            for (int i = 0; i < NormalUnitSkillIds.Count; i++)
            {
                this.NormalUnitSkillIds.Add(long.Parse(NormalUnitSkillIds[i].ToString()));
            }
            //スキル条件生成
            SkillConditions = new List<DRSkillCondition>();
            // The local list is reused for the "conditions" array; both keys are read without a
            // check and must be present.
            NormalUnitSkillIds = (IList)jsonParams["conditions"];
            for (int i = 0; i < NormalUnitSkillIds.Count; i++)
            {
                SkillConditions.Add(new DRSkillCondition((IDictionary<string, object>)NormalUnitSkillIds[i]));
            }

        }
        /// <summary>
        /// 設定条件が全て満たしていればTrue
        /// </summary>
        /// <param name="partyUnits"></param>
        /// <returns></returns>
        public bool IsValid(List<DRData.DRDataPlayerUnitInstance> partyUnits)
        {
            // Every condition must pass, and an empty condition list passes.
            foreach(DRSkillCondition condition in SkillConditions)
            {
                if (!condition.IsValid(partyUnits))
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// 1つのスキル条件セット。
        /// ここでの分岐はor扱い。複数の条件セット間はAnd扱い
        /// </summary>
        public class DRSkillCondition
        {
            /// <summary>
            /// 1フラグあたりのビット数
            /// </summary>
            const int BIT_FLAG_COUNT = 6;

            /// <summary>
            /// 各フラグの意味
            /// </summary>
            private enum BitFlag
            {
                none                = 0,
                /// <summary>
                /// Each flag is one bit, so the six flags fill a 6-bit slot, and all (63) means
                /// every bit is set. Unit i's slot starts at bit 6 × i, so a long holds ten
                /// complete slots (60 bits).
                /// </summary>
                base_unit_ids_all   = 1,
                base_unit_ids       = 2,
                class_ids           = 4,
                trademark_ids       = 8,
                rank                = 16,
                trustyRank          = 32,
                all                 = 63
            }


            public DRSkillCondition(IDictionary<string, object> jsonParams, bool isSingleCondition=false)
            {
                if (isSingleCondition)
                {
                    // The single format uses only the base-unit lists, in OR mode, with a required
                    // count of one.
                    loadSingleCondition(jsonParams);
                }
                else
                {
                    load(jsonParams);
                }
            }

            /// <summary>
            /// 以下の王国リストを持つこと
            /// </summary>
            public List<long> BaseUnitIdsAll { get; private set; }
            /// <summary>
            /// 以下の王国リストのいずれかを持つこと
            /// </summary>
            public List<long> BaseUnitIds { get; private set; }
            /// <summary>
            /// 以下の職業であること
            /// </summary>
            public List<DRData.EClass> ClassIds { get; private set; }
            /// <summary>
            /// 以下の属性であること
            /// </summary>
            public List<DRData.EElement> TrademarkIds { get; private set; }
            /// <summary>
            /// 以下の星の設定となること
            /// </summary>
            public int Rank { get; private set; }
            /// <summary>
            /// 以下の相棒関係であること
            /// </summary>
            public List<DRData.ETrustyRank> TrustyRank { get; private set; }
            /// <summary>
            /// True:And Flase:or
            /// </summary>
            public bool IsAnd { get; private set; }
            /// <summary>
            /// 一致数
            /// </summary>
            public int Num { get; private set; }

            private void loadSingleCondition(IDictionary<string, object> jsonParams)
            {
                // The class, element and trusty-rank lists stay empty and Rank is 0. In OR mode
                // those checks then add no bits, and the rank check passes every unit. The
                // condition therefore holds when a non-empty BaseUnitIdsAll is fully present in
                // the party, or when any unit's base ID is in BaseUnitIds.
                BaseUnitIdsAll = getListLong(jsonParams, "base_unit_ids_condition_and");
                BaseUnitIds = getListLong(jsonParams, "base_unit_ids_condition_or");
                ClassIds = new List<DRData.EClass>();
                TrademarkIds = new List<DRData.EElement>();
                Rank = 0;
                TrustyRank = new List<DRData.ETrustyRank>();
                IsAnd = false;
                Num = 1;
            }


            private void load(IDictionary<string, object> jsonParams)
            {
                BaseUnitIdsAll = getListLong(jsonParams, "base_unit_ids_all");
                BaseUnitIds = getListLong(jsonParams, "base_unit_ids");
                ClassIds = getListEClass(jsonParams, "class_ids");
                TrademarkIds = getListEElement(jsonParams, "trademark_ids");
                TrustyRank = getListETrustyRank(jsonParams, "trusty_rank");
                // Missing keys fall back to Rank 0 (any rank), OR mode and Num 1; IsAnd is true
                // only when "and" reads exactly "1".
                Rank = jsonParams.ContainsKey("rank") ? int.Parse(jsonParams["rank"].ToString()) : 0;
                IsAnd = jsonParams.ContainsKey("and") ? jsonParams["and"].ToString().Equals("1") : false;
                Num = jsonParams.ContainsKey("num") ? int.Parse(jsonParams["num"].ToString()) : 1;
            }

            private List<long> getListLong(IDictionary<string, object> jsonParams, string key)
            {
                // A missing key gives an empty list, which the checks treat as no requirement in
                // AND mode and as no match in OR mode.
                List<long> list = new List<long>();
                if (!jsonParams.ContainsKey(key))
                {
                    return list;
                }
                IList jsonValues = (IList)jsonParams[key];
                for (int i = 0; i < jsonValues.Count; i++)
                {
                    list.Add(long.Parse(jsonValues[i].ToString()));
                }
                return list;
            }

            private List<DRData.EClass> getListEClass(IDictionary<string, object> jsonParams, string key)
            {
                List<DRData.EClass> list = new List<DRData.EClass>();
                if (!jsonParams.ContainsKey(key))
                {
                    return list;
                }
                IList jsonValues = (IList)jsonParams[key];
                for (int i = 0; i < jsonValues.Count; i++)
                {
                    // Values are parsed as int and cast, so numbers not defined in the enum are
                    // kept as they are.
                    list.Add((DRData.EClass)int.Parse(jsonValues[i].ToString()));
                }
                return list;
            }
            private List<DRData.EElement> getListEElement(IDictionary<string, object> jsonParams, string key)
            {
                List<DRData.EElement> list = new List<DRData.EElement>();
                if (!jsonParams.ContainsKey(key))
                {
                    return list;
                }
                IList jsonValues = (IList)jsonParams[key];
                for (int i = 0; i < jsonValues.Count; i++)
                {
                    list.Add((DRData.EElement)int.Parse(jsonValues[i].ToString()));
                }
                return list;
            }

            private List<DRData.ETrustyRank> getListETrustyRank(IDictionary<string, object> jsonParams, string key)
            {
                List<DRData.ETrustyRank> list = new List<DRData.ETrustyRank>();
                if (!jsonParams.ContainsKey(key))
                {
                    return list;
                }
                IList jsonValues = (IList)jsonParams[key];
                for (int i = 0; i < jsonValues.Count; i++)
                {
                    list.Add((DRData.ETrustyRank)int.Parse(jsonValues[i].ToString()));
                }
                return list;
            }

            /// <summary>
            /// 条件を満たしていればTrue
            /// </summary>
            /// <param name="partyUnits"></param>
            /// <returns></returns>
            public bool IsValid(List<DRData.DRDataPlayerUnitInstance> partyUnits)
            {
                // Each check ORs its bit into the slot of every unit that satisfies it; the checks
                // only set bits, so their order does not change the result.
                long checker = 0;
                validBaseUnitIdsAll(ref checker, partyUnits);
                validBaseUnitIds(ref checker, partyUnits);
                validClassIds(ref checker, partyUnits);
                validTrademarkIds(ref checker, partyUnits);
                validTrustyRank(ref checker, partyUnits);
                validRank(ref checker, partyUnits);
                return validChecker(checker, partyUnits);
            }

            /// <summary>
            /// 王国全一致の判別
            /// </summary>
            /// <param name="checker"></param>
            /// <param name="partyUnits"></param>
            private void validBaseUnitIdsAll(ref long checker, List<DRData.DRDataPlayerUnitInstance> partyUnits)
            {
                bool check = false;

                // An empty list cannot fail in AND mode and cannot match in OR mode, so it marks
                // every unit in AND mode and no unit in OR mode.
                if (BaseUnitIdsAll.Count < 1)
                {
                    //検査条件なしだって、orは判定不能。
                    check = IsAnd;
                }
                else
                {
                    List<long> tempIdsAll = new List<long>(BaseUnitIdsAll);
                    //存在する分は全部消す
                    foreach (DRData.DRDataPlayerUnitInstance partyUnit in partyUnits)
                    {
                        // Every occurrence of each party unit's base ID is removed, so an ID
                        // repeated in the list needs only one matching unit.
                        tempIdsAll.RemoveAll(id => id == partyUnit.UnitBase.ID);
                    }
                    //全削除されていればOK
                    check = tempIdsAll.Count < 1;
                }
                //検査がOKならチェック値を設定
                if (!check)
                {
                    return;
                }
                // The result applies to the whole party, so every unit's slot gets the same bit.
                for (int i = 0; i < partyUnits.Count; i++)
                {
                    checker |= (long)BitFlag.base_unit_ids_all << (BIT_FLAG_COUNT * i);
                }
            }

            /// <summary>
            /// 王国一致の判別
            /// </summary>
            /// <param name="checker"></param>
            /// <param name="partyUnits"></param>
            private void validBaseUnitIds(ref long checker, List<DRData.DRDataPlayerUnitInstance> partyUnits)
            {
                for (int i = 0; i < partyUnits.Count; i++)
                {
                    // For each unit, an empty list passes in AND mode; otherwise the unit's base
                    // ID must be in the list. The class, element and trusty-rank checks below
                    // follow the same rule.
                    if ((BaseUnitIds.Count < 1 && IsAnd) || BaseUnitIds.Contains(partyUnits[i].UnitBase.ID))
                    {
                        checker |= (long)BitFlag.base_unit_ids << (BIT_FLAG_COUNT * i);
                    }
                }
            }

            /// <summary>
            /// 職業クラス一致の判別
            /// </summary>
            /// <param name="checker"></param>
            /// <param name="partyUnits"></param>
            private void validClassIds(ref long checker, List<DRData.DRDataPlayerUnitInstance> partyUnits)
            {
                for (int i = 0; i < partyUnits.Count; i++)
                {
                    if ((ClassIds.Count < 1 && IsAnd) || ClassIds.Contains(partyUnits[i].UnitBase.Class))
                    {
                        checker |= (long)BitFlag.class_ids << (BIT_FLAG_COUNT * i);
                    }
                }
            }

            /// <summary>
            /// 属性一致の判別
            /// </summary>
            /// <param name="checker"></param>
            /// <param name="partyUnits"></param>
            private void validTrademarkIds(ref long checker, List<DRData.DRDataPlayerUnitInstance> partyUnits)
            {
                for (int i = 0; i < partyUnits.Count; i++)
                {
                    if ((TrademarkIds.Count < 1 && IsAnd) || TrademarkIds.Contains(partyUnits[i].UnitBase.Element))
                    {
                        checker |= (long)BitFlag.trademark_ids << (BIT_FLAG_COUNT * i);
                    }
                }
            }

            /// <summary>
            /// 相棒ランク一致の判別
            /// </summary>
            /// <param name="checker"></param>
            /// <param name="partyUnits"></param>
            private void validTrustyRank(ref long checker, List<DRData.DRDataPlayerUnitInstance> partyUnits)
            {
                for (int i = 0; i < partyUnits.Count; i++)
                {
                    // Uses the party instance's trusty rank rather than the base unit data.
                    if ((TrustyRank.Count < 1 && IsAnd) || TrustyRank.Contains(partyUnits[i].TrustyRank))
                    {
                        checker |= (long)BitFlag.trustyRank << (BIT_FLAG_COUNT * i);
                    }
                }
            }

            /// <summary>
            /// レアリティ一致の判別
            /// </summary>
            /// <param name="checker"></param>
            /// <param name="partyUnits"></param>
            private void validRank(ref long checker, List<DRData.DRDataPlayerUnitInstance> partyUnits)
            {
                for (int i = 0; i < partyUnits.Count; i++)
                {
                    // A Rank below 1 means no requirement and marks every unit in either mode;
                    // otherwise only an exact match is marked. validChecker requires the rank bit
                    // in both modes.
                    if (Rank >= 1 && !Rank.Equals(partyUnits[i].UnitBase.Rank))
                    {
                        continue;
                    }
                    checker |= (long)BitFlag.rank << (BIT_FLAG_COUNT * i);
                }
            }

            /// <summary>
            /// チェックが揃っているかを判定
            /// </summary>
            /// <returns></returns>
            private bool validChecker(long checker, List<DRData.DRDataPlayerUnitInstance> partyUnits)
            {
                // The masks start at slot 0 and shift six bits per unit, in step with the slots
                // filled above.
                long checkBit = (long)BitFlag.all;
                long checkRankBit = (long)BitFlag.rank;
                int numCount = 0;

                //And
                if (IsAnd)
                {
                    for (int i = 0; i < partyUnits.Count; i++)
                    {
                        // In AND mode a unit counts only when all six bits are set. Example: with
                        // Num 2, slots 0 and 2 full (63) and slot 1 lacking the class bit, the
                        // count reaches 2 at unit 2 and the result is true.
                        if ((checker & checkBit) == checkBit)
                        {
                            numCount++;
                            // The count is compared only after a match, so a Num of 0 or less
                            // still needs one matching unit, and an empty party always returns
                            // false.
                            if (Num <= numCount)
                            {
                                return true;
                            }
                        }
                        checkBit <<= BIT_FLAG_COUNT;
                    }
                }
                else
                {
                    // In OR mode, 63 with the rank bit cleared is 47; a unit counts when any of
                    // the other five bits is set and its rank bit is set too.
                    checkBit = (checkBit & ~checkRankBit);
                    for (int i = 0; i < partyUnits.Count; i++)
                    {
                        if ((checker & checkBit) != (int)BitFlag.none
                           && (checker & checkRankBit) == checkRankBit)
                        {
                            numCount++;
                            if (Num <= numCount)
                            {
                                return true;
                            }
                        }
                        checkBit <<= BIT_FLAG_COUNT;
                        checkRankBit <<= BIT_FLAG_COUNT;
                    }
                }
                // Reached when fewer than Num units match.
                return false;
            }
        }


    }
}
