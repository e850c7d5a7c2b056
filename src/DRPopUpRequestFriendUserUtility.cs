/*
 * Static fields hold the player from the last successful friend request and a success flag.
 */
using UnityEngine;
using static DRConstant;
using DRData;

public class DRPopUpRequestFriendUserUtility : MonoBehaviour
{
	public static DRData.DRDataPlayer RequestSuccessUser;
	public static bool IsRequestSuccess = false;
}
