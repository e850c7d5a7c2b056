/*
 * Holds a WWW request and its parsed response for a background communication; its progress,
 * success and failure hooks are empty here.
 */
using UnityEngine;

using Network = DRNetworkUtility;

public abstract class NetworkBaseBackground : MonoBehaviour
{
    /// <summary>
    /// 通信の成功
    /// </summary>
    [HideInInspector]
    public WWW www;
    [HideInInspector]
    public WebApi.HttpResponse json;

    //===========================================================================
#region EventFunctions

    public void OnProgress(float progress)
    {
    }

    public void OnSuccess()
    {
    }

    public void OnFailed()
    {
    }

#endregion
}
