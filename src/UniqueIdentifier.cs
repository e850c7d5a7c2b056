/*
 * Returns a player identifier string. The source is either an override from SysDebugUUIDSetting or
 * a GUID generated once and persisted through DRPlayerPrefs, so it stays the same across sessions.
 */
using UnityEngine;
using System;

/**
 * ユニークな識別子を生成して格納、取得するクラス
 * 
 * 格納するのはレジストリです。
 */
public class UniqueIdentifier : MonoBehaviour
{
    static string _id = string.Empty;
    /**
     * プレイヤーを識別する文字列を返す。
     */
    public static string GetUniqueIdentifier()
    {
        // When UseGUID is set, the persisted GUID is used; otherwise PlayerUUID is used, falling
        // back to the GUID only when it is null.
        if (true == SysDebugUUIDSetting.UseGUID) return GetID();
        return SysDebugUUIDSetting.PlayerUUID == null ? GetID() : SysDebugUUIDSetting.PlayerUUID;
    }

    static string GetID()
    {
        _id = string.Empty;
        // The first call creates and saves a new GUID. Later calls read the saved value back.
        if (false == DRPlayerPrefs.HasKey("EditorGUID"))
        {
            //------------------------------------------------------
            //簡易的に固有の文字列を発行するメソッド
            //------------------------------------------------------
            _id = Guid.NewGuid().ToString();
            DRPlayerPrefs.SetString("EditorGUID", _id);
        }
        else
        {
            _id = DRPlayerPrefs.GetString("EditorGUID");
        }

        return _id;
    }
}
