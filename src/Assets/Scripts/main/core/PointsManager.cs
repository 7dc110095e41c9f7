using UnityEngine;

// The coins, kept in PlayerPrefs under a key beside a signature made with a secret;
// a value whose signature does not match reads as 0.
public class PointsManager {

	private string secret;
	private string key;

	public PointsManager(string secret, string key) {
		this.secret = secret;
		this.key = key;
	}

	private string sign(int points) {
		byte[] hash = System.Security.Cryptography.SHA256.HashData(System.Text.Encoding.UTF8.GetBytes(secret + ":" + key + ":" + points));
		return System.Convert.ToHexString(hash);
	}

	public int GetPoints() {
		int points = PlayerPrefs.GetInt(key, 0);
		return PlayerPrefs.GetString(key + "_sign", string.Empty) == sign(points) ? points : 0;
	}

	public void AwardPoints(int n) {
		int points = GetPoints() + n;
		PlayerPrefs.SetInt(key, points);
		PlayerPrefs.SetString(key + "_sign", sign(points));
		PlayerPrefs.Save();
	}
}
