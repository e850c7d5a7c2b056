/*
 * After the wait, adds a DRCameraAnimCtrl and an Animation component to a camera and plays
 * AnimClip on it. SceneType and AnimCamera choose the camera from the gacha, reinforcement or
 * evolution direction utilities. IsPlay limits this to the first LatterAction call. Without
 * IsLoop, End is called on that same call. With IsLoop, the wrap mode is set to Loop and End is
 * never reached from here, and OnDestroy sets the wrap mode back to Default.
 */
using UnityEngine;

/// <summary>
/// UIカメラのモーション再生クラス
/// </summary>
public class DRDecoratePlayUICameraAnim : DRDecorateSimpleUpdate
{
	//CameraType
	[System.Serializable]
	private enum CameraType
	{
		//全てのUIシーンのCamera全て
		Camera2DDefault,
		Camera3DDefault,
	}

	//UIシーンタイプ
	[SerializeField]
	public enum UISceneType
	{
		//ガチャシーン
		Gacha,
		//強化シーン
		Intensify,
		//進化合成
		Revolution,

	}

	//再生するカメラモーション
	[SerializeField]
	private AnimationClip AnimClip;
	[SerializeField]
	private UISceneType SceneType;
	[SerializeField]
	private DRDecoratePlayUICameraAnim.CameraType AnimCamera;
	[SerializeField]
	private bool IsLoop = false;
	
	private bool IsPlay = false;

	protected override void LatterAction()
	{
		if(!IsPlay)
		{
			PlayCameraAnimation(AnimCamera);
			IsPlay = true;
		}
		
		//アニメーションが終了していたら終了
		if(IsEnd())
		{
			End();
		}
	}

	//再生されたカメラのアニメーションが終了したかどうかを返す
	private bool IsEnd()
	{
		//ループが定義されていない状態であったら(無限だから)
		if(!IsLoop)
		{
			//終了とします
			return true;
		}
		return false;
	}

	void OnDestroy()
	{
		SetLoop(GetCameraObj(AnimCamera),WrapMode.Default);
	}

	/// <summary>
	///　タイプに応じたカメラアニメを再生
	/// </summary>
	private void PlayCameraAnimation(DRDecoratePlayUICameraAnim.CameraType type)
	{
		GameObject cameraObj 	= null;
		AnimationClip clip		= null;

		//AnimationClipを変数に格納
		clip = AnimClip;
		// A missing clip skips playback, but LatterAction still calls End when IsLoop is false.
		if(clip == null)
		{
			return;
        }

		//カメラオブジェクトを見つける
		cameraObj = GetCameraObj(type);
		AddCameraAnimComponent(cameraObj, clip);

	} 
	
	//ループ設定
	private void SetLoop(GameObject cameraObj, WrapMode wrap)
	{
		// Uses the first DRCameraAnimCtrl on the camera, and changes nothing when it or its
		// Animation is missing.
		DRCameraAnimCtrl camera = cameraObj.GetComponent<DRCameraAnimCtrl>();

		if ( camera != null && camera.Anim != null )
		{
			camera.Anim.wrapMode = wrap;
        }
	}

	/// <summary>
	///　カメラアニメファイルを取得(メモリ上には読み込む為、クリアしたい時は解放を！)
	/// </summary>
	private AnimationClip GetCameraAnimClip(string filePath)
	{
		GameObject go = (GameObject)Resources.Load(filePath);
		if(go == null)
		{
			return null;
		}
		
		AnimationClip clip = go.animation.clip;
		if(clip == null)
		{
			return null;
		}
		
		return clip;
	}

	/// <summary>
	///　カメラオブジェクトに再生コンポーネントを追加する
	/// </summary>
	private void AddCameraAnimComponent(GameObject cameraObj, AnimationClip clip)
	{
		//カメラオブジェクトがなければ終了
		if(cameraObj == null)
		{
			return;
		}
		
		//コンポーネントを設定
		DRCameraAnimCtrl ctrl = cameraObj.AddComponent<DRCameraAnimCtrl>();

		//Animationコンポーネントを設定
		ctrl.Anim = cameraObj.AddComponent<Animation>();
		
		//設定できなかった場合は終了
		if(ctrl.Anim == null)
		{
			return;
		}
		
		//Animaitonコンポーネントを設定
		ctrl.Anim.AddClip(clip, ""+clip.name);
		// The clip is registered under its own name and played by that name; StopAll stops any
		// other clip on this Animation.
		ctrl.Anim.Play(""+clip.name, PlayMode.StopAll);
		
		if( IsLoop )
		{
			// Looks the camera up again by AnimCamera instead of reusing cameraObj;
			// PlayCameraAnimation passes AnimCamera, so both resolve the same way.
			SetLoop( GetCameraObj( AnimCamera ), WrapMode.Loop );
		}
	}

	/// <summary>
	///　設定されたカメラオブジェクトを取得
	/// </summary>
	private GameObject GetCameraObj(DRDecoratePlayUICameraAnim.CameraType Type)
	{
		GameObject CameraObj = null;

		// The outer switch picks the scene's utility and the inner switch picks its 2D or 3D
		// camera; a pair with no match returns null.
		switch(SceneType)
		{
		case DRDecoratePlayUICameraAnim.UISceneType.Gacha:
			switch(Type)
			{
				case DRDecoratePlayUICameraAnim.CameraType.Camera2DDefault:
		            CameraObj =DRGachaGetDemoUIUtility.GetDemo2DCamera();
					break;
				case DRDecoratePlayUICameraAnim.CameraType.Camera3DDefault:
		            CameraObj =DRGachaGetDemoUIUtility.GetDemo3DCamera();
					break;
			}
			break;
		case DRDecoratePlayUICameraAnim.UISceneType.Intensify:
			switch(Type)
			{
				case DRDecoratePlayUICameraAnim.CameraType.Camera2DDefault:
		            CameraObj =DRReinforcedSyntheticDirectionUIUtility.GetDemo2DCamera();
					break;
				case DRDecoratePlayUICameraAnim.CameraType.Camera3DDefault:
		            CameraObj =DRReinforcedSyntheticDirectionUIUtility.GetDemo3DCamera();
					break;
			}
			break;
		case DRDecoratePlayUICameraAnim.UISceneType.Revolution:
			switch(Type)
			{
				case DRDecoratePlayUICameraAnim.CameraType.Camera2DDefault:
		            CameraObj =DREvolutionSyntheticDirectionUIUtility.GetDemo2DCamera();
					break;
				case DRDecoratePlayUICameraAnim.CameraType.Camera3DDefault:
		            CameraObj =DREvolutionSyntheticDirectionUIUtility.GetDemo3DCamera();
					break;
			}
			break;
		}

		return CameraObj;
	}
}
