/*
 * Holds the user's gacha record for one gacha ID as the raw JSON string from user_gachas.params.
 * It answers how many times a draw of a given size has been made. Counts are parsed from that JSON
 * on first request and cached per draw size until the next InitializeFromDB clears the cache.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Text;
using MiniJSON;

namespace DRData
{
    // ガチャ排出数の情報が入ってくる
    public class DRDataUserGacha : ADRDatabaseInitializedData
    {
        /// <summary>
        /// Raw JSON text; set only when a user_gachas row exists, otherwise it keeps its previous
        /// value, null on a new object.
        /// </summary>
        public string Param{ get; private set; }

        private DRDataDictionary<int, int> _drewCountDict
            = new DRDataDictionary<int, int>();

        public DRDataUserGacha(long id) : base(id)
        {
            InitializeFromDB();
        }

        // 引いたガチャ数
        public int GetDrewGachaCount(int continuous)
        {
            // Every answer is cached, including 0 for a missing key, so the JSON is parsed at most
            // once per draw size between reloads.
            int count = 0;
            if (!_drewCountDict.TryGetValue(continuous, out count))
            {
                count = GetDrewGachaCountFromParam(continuous);
                _drewCountDict.Add(continuous, count);
            }
            return count;
        }

        // 今日すでに引いているかどうか
        public bool IsAlreadyDailyResetGachaDraw()
        {
            bool alreadyDraw = false;
            return alreadyDraw;
        }

        // 引いたガチャ数
        private int GetDrewGachaCountFromParam(int continuous)
        {
            int count = 0;
            // Example: for continuous 10 the value under key "10" of the
            // drew_serial_gacha_count_by_draw_count object is converted to int; a missing object
            // or key leaves the result at 0.
            var dict = (IDictionary)MiniJSON.Json.Deserialize(Param);
            if(dict != null)
            {
                var data = (IDictionary)dict["drew_serial_gacha_count_by_draw_count"];
                if(data != null)
                {
                    var key = continuous.ToString();
                    if(data[key] != null)
                    {
                        count = Convert.ToInt32(data[key].ToString());
                    }
                }
            }

            return count;
        }

        public override void InitializeFromDB()
        {
            DRDatabaseManager databaseManager = DRDatabaseManager.Instance;

            _drewCountDict.Clear();
            try
            {
                CommandStatementBuilder.Length = 0;
                CommandStatementBuilder.Append("SELECT params FROM user_gachas WHERE gacha_id = ");
                CommandStatementBuilder.Append (ID);

                var reader = databaseManager.ExecuteQuery (CommandStatementBuilder.ToString ());
                if (reader.HasRows)
                {
                    var index = 0;

                    reader.Read();
                    Param = reader.GetString (index);
                    index++;
                }
                else
                {
                    DRDataDebug.LogWarning(string.Format("could not load DRDataUserGacha data from database for gacha_id=[{0}]", ID));
                }
                reader.Dispose();
            }
            catch (Exception e)
            {
                // Exceptions are logged and swallowed, leaving Param as it was.
                DRDataDebug.LogError("Exception caught: " + e);
            }
        }

        public override void LinkDataReferences()
        {
        }
    }
}
