/*
 * Scales a UITexture's UV rectangle and its transform together. Start captures the transform, its
 * starting scale and the texture's material. SettingTiling then sets the UV rectangle to u by v
 * and multiplies the starting x and y scale by the same factors.
 */
using System.Collections.Generic;
using UnityEngine;

public class DRComboUVComponent : MonoBehaviour
{
    #region フィールド

    /// <summary>
    /// 自分のTransform
    /// </summary>
    private Transform _transform;

    /// <summary>
    /// ベースサイズ
    /// </summary>
    private Vector4 _BaseScale;

    /// <summary>
    /// リストにしているのは、最初はカウント１から使用想定だが、カウント数が増えることがあるため。
    /// </summary>
    private List<Material> _materialList;

    private UITexture _texture;

    #endregion

    #region 初期化

    // Use this for initialization
    private void Start()
    {
        //マテリアルのリスト化
        this._materialList = new List<Material>();
        //最初はメインのMaterialをリスト化
        this._transform = this.gameObject.transform;
        this._BaseScale = this._transform.localScale;
        this._texture = this.GetComponent<UITexture>();
        _materialList.Add(this._texture.material);
    }

    #endregion

    /// <summary>
    /// あとは、自分から値を設定する形にする用
    /// </summary>
    public void SettingTiling(float u, float v)
    {
        //テクスチャの設定
        if (null != _texture)
        {
            // Before Start has run, both the texture and the material list are null, so a call
            // made then changes nothing.
            this._texture.uvRect = new Rect(0f, 0f, u, v);
        }

        //マテリアルがあればスケールを調整する。
        if (null != _materialList && 0 < _materialList.Count)
        {
            // The scale comes from the value captured in Start, not the current one, so repeated
            // calls do not compound. Example: a base of 100×50 with u=3 and v=2 gives 300×100, and
            // z keeps its current value.
            this._transform.localScale = new Vector3(this._BaseScale.x * u, this._BaseScale.y * v, this._transform.localScale.z);
        }
    }
}
