using UnityEngine;

/// <summary>
/// 光の変化
/// </summary>
public class DRFlickeringLight : MonoBehaviour
{
    /// <summary>
    /// 光源コンポーネント
    /// </summary>
    [SerializeField]
    private Light RefLight;

    /// <summary>
    /// 光の強さ
    /// </summary>
    [SerializeField]
    private float FlickerIntensity = 3f;

    /// <summary>
    /// 明滅差
    /// </summary>
    [SerializeField]
    private float Flicker = 1f;

    /// <summary>
    /// 更新
    /// </summary>
    private void Update()
    {
        if (null == this.RefLight)
            return;

        this.RefLight.intensity = this.FlickerIntensity + Mathf.Sin(Time.frameCount * this.Flicker);
    }
}
