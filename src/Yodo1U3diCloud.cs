/*
 * Gives game code static entry points for cloud saves, leaderboards and screen recording. Most
 * members pass straight through to the account bridge class, which does the platform check and the
 * native call, while a few return fixed values or do nothing.
 */
using UnityEngine;
using Yodo1Unity;

public class Yodo1U3diCloud
{
	public static void saveToCloud(string SaveName, string SaveValue)
	{
		Yodo1U3dAccountForAndroidLocal.saveToCloud(SaveName, SaveValue);
	}

	public static void loadToCloud(string name)
	{
		// Loading returns nothing here; the SDK object's name and callback method name are handed
		// over so the native side knows where to deliver the loaded value.
		Yodo1U3dAccountForAndroidLocal.loadToCloud(name, Yodo1U3dSDK.Instance.SdkObjectName, Yodo1U3dSDK.Instance.SdkMethodName);
	}

	/// <summary>
	/// 删除云存档
	/// </summary>
	/// <param name="fileName"></param>
	public static void DeleteFromCloud(string fileName) {
		// Deletion reuses the save call, storing an empty value under the same name.
		Yodo1U3dAccountForAndroidLocal.saveToCloud(fileName, "");
	}
}

/// <summary>
/// 排行榜数据提交相关
/// </summary>
public class Yodo1U3dLeaderboard
{
	/// <summary>
	/// 显示排行榜(一般情况调用)
	/// </summary>
	public static void leaderboardsOpen()
	{
		Yodo1U3dAccountForAndroidLocal.leaderboardsOpen();
	}

	/// <summary>
	/// 更新当前玩家当前积分(一般情况调用)
	/// </summary>
	/// <param name="scoreId">score identifier.</param>
	/// <param name="score">score.</param>
	public static void updateScore(string scoreId, long score)
	{
		Yodo1U3dAccountForAndroidLocal.updateScore(scoreId, score);
	}

	/// <summary>
	/// 获取历史最高积分(Android无实现，始终返回0)
	/// </summary>
	/// <returns>The score for leaderboard.</returns>
	/// <param name="identifier">排行榜唯一标识</param>
	public static int  highScoreForLeaderboard(string identifier)
	{
		 return 0;
	}
}

/// <summary>
/// 游戏客户端录制视频类
/// </summary>
public class Yodo1U3dRecordVideo
{
	/// <summary>
	/// 开始录制视频
	/// </summary>
	public static void BeginRecordVideo() {
        Yodo1U3dAccountForAndroidLocal.ShowRecordVideo ();
	}

	/// <summary>
	/// Android无实现
	/// </summary>
	public static void StopRecordVideo() {

	}

	/// <summary>
	/// 打开分享界面，用户可以进行预览、分享视频等操作
	/// Android无实现
	/// </summary>
	public static void ShowRecordVideo() {

	}

	/// <summary>
	/// 判断是否支持录屏
	/// </summary>
	public static bool IsCaptureSupported (){
        // False whenever the bridge cannot reach the native class, including off Android.
        return  Yodo1U3dAccountForAndroidLocal.IsCaptureSupported ();
	}
}
