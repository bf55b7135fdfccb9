/*
 * Stand-in for the game services (ads, leaderboards, sharing) that the race level sends messages
 * to: each message is only logged.
 */
using UnityEngine;

public class GameServicesLib : MonoBehaviour
{
	void PreloadBanner() { Debug.Log("GameServicesLib: PreloadBanner"); }
	void ShowBanner() { Debug.Log("GameServicesLib: ShowBanner"); }
	void CaptureScreenShot() { Debug.Log("GameServicesLib: CaptureScreenShot"); }
	void LoadImageOnWall() { Debug.Log("GameServicesLib: LoadImageOnWall"); }
	void submitScore(string leaderboardAndScore) { Debug.Log("GameServicesLib: submitScore " + leaderboardAndScore); }
	void SetScoreToPost(string score) { Debug.Log("GameServicesLib: SetScoreToPost " + score); }
}
