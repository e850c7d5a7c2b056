/*
 * At scene start, shows or hides this object from the saved element table option. With no saved
 * value, its active state is left unchanged.
 */
using UnityEngine;

public class DRElementFlow : MonoBehaviour
{

    void Update()
    {
    }

    /// <summary>
    /// シーンスタート時呼び出される
    /// </summary>
    void OnStartScene()
    {
        if (DRPlayerPrefs.HasKey(DRCommonUIUtility.ElementSaveKey))
        {
            gameObject.SetActive(bool.Parse(DRPlayerPrefs.GetString(DRCommonUIUtility.ElementSaveKey)));
        }
    }
}
