/*
 * At scene start, the helper history popup is instantiated under this object and set up as an
 * uncentered panel with no dark fade at offset (0, 5). The window gets the settings before
 * Initialize runs, and only then is the popup registered. Closing it moves to the next scene in
 * SceneSchedule, or to HomeScene when that queue is null or empty.
 */
using UnityEngine;

public class DRHelperHistoryCreate : MonoBehaviour
{
    /// <summary>헬퍼 히스토리 팝업 오브젝트</summary>
    public GameObject RefHelperHistoryPopUpObj;

    /// <summary>씬 시작시의 처리</summary>
    private void OnStartScene()
    {
        GameObject goPooled = DRUtility.Instantiate(this.RefHelperHistoryPopUpObj, this.gameObject.transform);

        DRPopUpOriginalBox.Settings setting = DRPopUpUtility.GetDefaultOriginalPopupSettings();

        DRCommonPopUpUIBase.OnCloseDelegateType onCloseDelegate = () =>
        {
            if (null != DRTemporaryGameData.SceneSchedule.Scenes && DRTemporaryGameData.SceneSchedule.Scenes.Count > 0)
            {
                DRCommonUIUtility.ChangeScene(DRTemporaryGameData.SceneSchedule.Scenes.Dequeue());
            }
            else
            {
                DRCommonUIUtility.ChangeScene("HomeScene");
            }
        };
        
        setting.Panel = goPooled.GetComponent<UIPanel>();
        setting.CenterPanel = false;
        setting.UseDarkFade = false;
        setting.Location = new Vector2(0, 5);
        setting.OnCloseDelegate = onCloseDelegate;

        // The window needs its Settings before Initialize, so these two calls keep this order.
        goPooled.GetComponent<DRHelperHistoryPopUpWindow>().Settings = setting;
        goPooled.GetComponent<DRHelperHistoryPopUpWindow>().Initialize();

        DRPopUpUtility.Add(setting);
    }
}
