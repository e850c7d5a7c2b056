/*
 * Shows the up and down arrow icons over a quest lobby scroll list from the scroll bar value, and
 * hides both at scene start or when the list has nothing to scroll.
 */
using UnityEngine;

/*
 * クエストロビーのスクロールリスト上に設置する上向き、下向きのアイコンを制御するクラス
 **/
public class DRQuestScrollListArrowIcon : MonoBehaviour {

	public UIScrollView RefScrollView;			// 操作対象のリストのscrollViewへの参照
	public GameObject RefUpArrowIconObj;		// 上向き矢印アイコンのオブジェクトへの参照
	public GameObject RefDownArrowIconObj;		// 下向き矢印アイコンのオブジェクトへの参照

	private void Update() {

		// スクロールバーの値からリストのスクロール位置を調べる
		float scrollValue = 0.0f;
		if (RefScrollView.verticalScrollBar != null) {		// 縦スクロール用
			scrollValue = RefScrollView.verticalScrollBar.value;		
		}
		// When both bars exist, the horizontal value replaces the vertical one.
		if (RefScrollView.horizontalScrollBar != null) {    // 横スクロール用
			scrollValue = RefScrollView.horizontalScrollBar.value;
		}

		// リストが存在しない場合は矢印アイコンは表示しない（画面１ページに収まってスクロールしない場合など）
		if (RefScrollView.verticalScrollBar != null && RefScrollView.verticalScrollBar.foregroundWidget.gameObject.activeInHierarchy == false) {
			RefUpArrowIconObj.SetActive(false);
			RefDownArrowIconObj.SetActive(false);
			return;
		}
		if (RefScrollView.horizontalScrollBar != null && RefScrollView.horizontalScrollBar.foregroundWidget.gameObject.activeInHierarchy == false) {
			RefUpArrowIconObj.SetActive(false);
			RefDownArrowIconObj.SetActive(false);
			return;
		}

		// スクロール位置に応じて矢印アイコンを表示するかの判定
		bool upArrowFlag = (scrollValue > 0.01f && scrollValue <= 1.0f) ? true : false;
		bool downArrowFlag = (scrollValue < 1.0f) ? true : false;

        // 矢印アイコンのオンオフを切り替える
        RefUpArrowIconObj.SetActive(upArrowFlag);
		RefDownArrowIconObj.SetActive(downArrowFlag);
		
	}

	// シーン開始時の処理
	private void OnStartScene() {
		RefUpArrowIconObj.SetActive(false);
		RefDownArrowIconObj.SetActive(false);
	}

}
