/*
 * Refills the configured player stat to its maximum whenever anything enters this trigger, using
 * the stat looked up once at Start.
 */
using UnityEngine;

public class RechargePlatform : MonoBehaviour {

	public PlayerStatKey rechargeStatKey;
	private PlayerStat rechargeStat;
	// Use this for initialization
	void Start () {
		rechargeStat = PlayerStat.getPlayerStat (rechargeStatKey);
	}

	void OnTriggerEnter() {
		rechargeStat.setValueToMax (true);
	}
}
