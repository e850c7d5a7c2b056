/*
 * Adjusts an existing quest party list layout once in Awake, then adds one lamp clone and one
 * effect clone under every unit slot of three party entries. Several widgets are shifted or
 * enlarged, and the two prefabs assigned in the inspector are cloned into each slot. All lookups
 * go by scene path, so every named object must exist when Awake runs, or a NullReferenceException
 * follows.
 */
using UnityEngine;
using System.Collections.Generic;

public class DRQuestUnitLsLampManager : MonoBehaviour 
{
    /// <summary>
    /// Each lamp clone is given this name, so code can find it under a unit slot by name.
    /// </summary>
    public const string LampName = "QuestUnitLsLamp";
    public const string EffectName = "QuestUnitLsEffect";
    public GameObject lampPrefab;
    public GameObject effectPrefab;


    void Awake()
    {
        // 部隊名表示ボタンの位置調整
        GameObject go = GameObject.Find("ListButtons/LeftButton");
        // Setting both from.y and to.y to the current y keeps each button at its present height
        // while its tween runs.
        go.GetComponent<TweenPosition>().from.y = go.transform.localPosition.y;
        go.GetComponent<TweenPosition>().to.y = go.transform.localPosition.y;
        go = GameObject.Find("ListButtons/RightButton");
        go.GetComponent<TweenPosition>().from.y = go.transform.localPosition.y;
        go.GetComponent<TweenPosition>().to.y = go.transform.localPosition.y;
        go = GameObject.Find("PageDotIcon");
        go.transform.localPosition = new Vector3(go.transform.localPosition.x, go.transform.localPosition.y - 14, go.transform.localPosition.z);
        
        // ListViewの長さを10px下に、20px長く変更
        UIPanel partyListPanel = GameObject.Find("PartyList").GetComponent<UIPanel>();
        Vector4 clipRegion = partyListPanel.baseClipRegion;
        // Moving the clip centre down by 10 while adding 20 to its height keeps the top edge in
        // place and extends the bottom edge by 20. For example, with y 0 and height 100, the top
        // stays at 50 and the bottom moves from -50 to -70.
        clipRegion.y -= 10;
        clipRegion.w += 20;
        partyListPanel.baseClipRegion = clipRegion;

        


        List<GameObject> partyList = new List<GameObject>();
        partyList.Add(GameObject.Find("PartyList/Contents/QuestPartyData01"));
        partyList.Add(GameObject.Find("PartyList/Contents/QuestPartyData02"));
        partyList.Add(GameObject.Find("PartyList/Contents/QuestPartyData03"));
        foreach (GameObject partyEntry in partyList) {
            go = partyEntry.transform.FindChild("SetSupportUnitNum").gameObject;
            go.transform.localPosition = new Vector3(go.transform.localPosition.x, go.transform.localPosition.y - 15, go.transform.localPosition.z);

            go = partyEntry.transform.FindChild("Units").gameObject;
            for (int i = 0; i < go.transform.childCount; i++) {
                // Because SetParent is called with worldPositionStays false, the clone keeps
                // (0,-60,0) as its local position, so it sits 60 units below its unit slot's
                // origin.
                GameObject instance = Instantiate(lampPrefab, new Vector3(0,-60,0), Quaternion.identity) as GameObject;
                instance.name = LampName;
                instance.transform.SetParent(go.transform.GetChild(i), false);

                instance = Instantiate(effectPrefab, new Vector3(0, -60, 0), Quaternion.identity) as GameObject;
                instance.name = EffectName;
                instance.transform.SetParent(go.transform.GetChild(i), false);
            }

            // Each of the three base sprites grows 16 units taller, in step with the 15-unit drop
            // of the support count label above.
            partyEntry.transform.FindChild("HelperBase").GetComponent<UISprite>().height += 16;
            partyEntry.transform.FindChild("UnitBase").GetComponent<UISprite>().height += 16;
            partyEntry.transform.FindChild("LeaderBase").GetComponent<UISprite>().height += 16;
        }
    }
}
